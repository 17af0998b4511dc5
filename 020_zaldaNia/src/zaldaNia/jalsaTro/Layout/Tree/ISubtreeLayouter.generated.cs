/*
 * Declares subtree layout for a local root with a connector map, contour computation from node and
 * subtree shape providers and a parent connector direction, and creation of an ITreeLayoutPlanner
 * for a TreeLayouter.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ISubtreeLayouter
	{
		void LayoutSubtree(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Algorithms.ncpqtmgd connectorMap);
		TreeLayouter.acpjmarcpjlo ComputeContour(zaldaNia.jalsaTro.Algorithms.lbedhtcqqrokj nodeShapeProvider, zaldaNia.jalsaTro.Algorithms.lbedhtcqqrokj subtreeShapeProvider, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node localRoot, ConnectorDirection parentConnectorDirection);
		ITreeLayoutPlanner CreatePlanner(TreeLayouter layouter, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node currentRoot);
	}
}
