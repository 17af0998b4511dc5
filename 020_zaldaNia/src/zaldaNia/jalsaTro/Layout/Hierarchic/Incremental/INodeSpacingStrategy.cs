/*
 * GetMinDistance gives the minimum gap between a left and a right node in one layer; Initialize
 * and Dispose take the same graph, layers and info provider.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface INodeSpacingStrategy
	{
		void Initialize(LayoutGraph graph, ILayerCollection layers, INodeInfoProvider ldp);
		double GetMinDistance(LayoutGraph graph, ILayer layer, INodeInfoProvider ldp, Node left, Node right);
		void Dispose(LayoutGraph graph, ILayerCollection layers, INodeInfoProvider ldp);
	}
}
