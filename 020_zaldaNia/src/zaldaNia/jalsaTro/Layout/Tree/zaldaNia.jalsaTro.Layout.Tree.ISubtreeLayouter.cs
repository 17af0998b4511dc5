/*
 * Contract for laying out a tree subtree. LayoutSubtree takes node and subtree shape providers,
 * the graph, a local root and the parent connector direction, and returns a SubtreeResult; the
 * other methods also work from a root node.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ISubtreeLayouter
	{
		void ApplyConnectorMap(
			zaldaNia.jalsaTro.Algorithms.Node localRoot, 
			zaldaNia.jalsaTro.Algorithms.parmoiit connectorMap);

		TreeLayouter.SubtreeResult LayoutSubtree(
				zaldaNia.jalsaTro.Algorithms.IDataProvider nodeShapeProvider, 
				zaldaNia.jalsaTro.Algorithms.IDataProvider subtreeShapeProvider, 
				LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node localRoot, 
				ConnectorDirection parentConnectorDirection);

		ITreeLayoutSession CreateSession(
				TreeLayouter layouter, LayoutGraph graph, 
				zaldaNia.jalsaTro.Algorithms.Node currentRoot);
	}
}
