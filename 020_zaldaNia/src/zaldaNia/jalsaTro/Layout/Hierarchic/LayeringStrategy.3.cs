/*
 * Layering strategies numbered 0 to 6, with Unknown as -1.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum LayeringStrategy: sbyte
	{
		HierarchicalTopmost = 0,
		HierarchicalOptimal = 1,
		HierarchicalTightTree = 2,
		HierarchicalDownshift = 3,
		Bfs = 4,
		FromSketch = 5,
		UserDefined = 6,
		Unknown = -1
	}
}
