/*
 * Read access to per-node info and per-edge descriptors; IItemFactory declares both with identical
 * signatures.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayoutDataProvider
	{
		IHierarchicNodeInfo GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node);

		ILayoutItem GetEdgeDescriptor(zaldaNia.jalsaTro.Algorithms.Edge edge);
	}
}
