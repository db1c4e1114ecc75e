using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.StandIn;
using Autodesk.Revit.UI;
using PCBIM.Cmd;
using PCBIM.Cmd.RibbonSwitch;
using Xunit;

namespace PCBIM.Tests
{
    public class RibbonTests
    {
        private const string Tab = "筑友PCBIM";

        [Fact]
        public void SwitchShowsTheChosenTypePanelAndHidesTheOtherTypePanels()
        {
            UIApplication app = Host.NewApplication();
            UIControlledApplication ribbon = Host.ControlledApplication(app);
            ribbon.CreateRibbonTab(Tab);
            foreach (var name in new[] { "用户", "叠合楼板类型", "梁类型", "柱类型", "编号" })
                ribbon.CreateRibbonPanel(Tab, name);
            ribbon.GetRibbonPanels(Tab).Single(p => p.Name == "梁类型").Visible = false;

            string message = "";
            Result result = new CmdBeamSwitch().Execute(Host.CommandData(app), ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            var shown = app.GetRibbonPanels(Tab).Where(p => p.Visible).Select(p => p.Name);
            Assert.Equal(new[] { "用户", "梁类型", "编号" }, shown);
        }

        private class FailingCommand : CmdBase
        {
            public bool Ended;
            public override string CommandName => "失败";
            protected override void CmdExecute() { throw new InvalidOperationException("坏了"); }
            protected override void CmdExecuteEnd() { Ended = true; }
        }

        [Fact]
        public void AFailingCommandReportsFailedWithItsMessageAndStillEnds()
        {
            var command = new FailingCommand();
            string message = "";

            Result result = command.Execute(Host.CommandData(Host.NewApplication()), ref message, new ElementSet());

            Assert.Equal(Result.Failed, result);
            Assert.Equal("坏了", message);
            Assert.True(command.Ended);
        }
    }
}
