using PCBIM.Config;
using PCBIM.Helper.Public;
using Xunit;

namespace PCBIM.Tests
{
    public class FloorSlabTests
    {
        /// <summary>
        /// The slab window draws each truss grade (top, front and side views, truss breaks at holes)
        /// from TrussGradeConfig.json; every grade the add-in prices must be there with its bars and height.
        /// </summary>
        [Fact]
        public void TrussGrades_DrawWithTheirBars()
        {
            TestInstall.Ensure();
            foreach (var grade in FloorSlabPublic.TRUSSGRADEANDWEIGHT.Keys)
            {
                var config = new TrussGradeConfig(grade);
                Assert.Equal(grade, config.Grade);
                Assert.True(config.UpRebarDiameter > 0 && config.DownRebarDiameter > 0 && config.WebMemberDiameter > 0 && config.Height > 0, grade);
            }
        }
    }
}
