/*
 * Seven policies numbered 0 to 6, with Unknown set apart at -1.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayerSequencingPolicy : sbyte
	{
		HierarchicalTopmost,
		HierarchicalOptimal,
		HierarchicalTightTree,
		HierarchicalDownshift,
		Bfs,
		FromSketch,
		UserDefined,
		Unknown = -1
	}
}
