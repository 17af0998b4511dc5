// Stand-in for the host program's node factory: creates nodes, reports and report lines, placing none of them.
namespace ModelMakerEngine
{
    public class NodeFactory
    {
        public static NodeFactory Instance { get; } = new NodeFactory();

        public IGroupNode GroupNode(IProject project)
        {
            return new ModelMakerEngine.GroupNode();
        }

        public IEquationNode VariableNode(IProject project)
        {
            return new EquationNode();
        }

        public IReport Report(IProject project)
        {
            return new ModelMakerEngine.Report();
        }

        public ModelMakerEngine.ReportLine ReportLine(IEquationNode node, IReport report)
        {
            return new ModelMakerEngine.ReportLine { Name = node.Name, AssociatedSchematicNode = node };
        }

        /// <summary>A header line is added to the report at once.</summary>
        public ModelMakerEngine.ReportLine ReportHeader(IReport report)
        {
            var header = new ModelMakerEngine.ReportLine { ReportFormatName = "HEADER" };
            report.AddLine(header);
            return header;
        }

        public ITimeNode TimeNode()
        {
            return new ModelMakerEngine.TimeNode();
        }
    }
}
