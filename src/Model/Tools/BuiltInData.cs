namespace PCBIM.Model.Tools
{
    /// <summary>
    /// One row of the built-in fitting count tables.
    /// </summary>
    public class BuiltInData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int Number { get; set; }
    }
}
