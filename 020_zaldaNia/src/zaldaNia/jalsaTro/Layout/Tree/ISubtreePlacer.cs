/*
 * Three operations on the subtree under a local root. PlaceSubtree uses a connector map.
 * LayoutSubtree works from node and subtree shape providers plus the parent's connector direction
 * and returns a shape result. ConfigureLayouter returns an ITreeLayouterConfig.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ISubtreePlacer
	{
		void PlaceSubtree(Node localRoot, cohgrclb connectorMap);

		dqkjkmeoaojooieejqs.sadtfepdsmhb LayoutSubtree(IDataProvider nodeShapeProvider, IDataProvider subtreeShapeProvider, rcfjphdgcmr graph, Node localRoot, ConnectorDirection parentConnectorDirection);

		ITreeLayouterConfig ConfigureLayouter(dqkjkmeoaojooieejqs layouter, rcfjphdgcmr graph, Node currentRoot);
	}
}
