// Stand-in for the host program's line of a report: a node shown in a format.
namespace ModelMakerEngine
{
    public class ReportLine
    {
        public string Name { get; set; }
        public string UnNegatedName => Name;
        public bool IsSumOfAbove { get; set; }
        public IEquationNode AssociatedSchematicNode { get; set; }
        public string ReportFormatName { get; set; }
    }
}
