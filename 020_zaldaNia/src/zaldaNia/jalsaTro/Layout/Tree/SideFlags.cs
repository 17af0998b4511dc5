/*
 * One power of two per side (North 1, East 2, South 4, West 8), so sides can be combined.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum SideFlags : sbyte
	{
		North = 1,
		East = 2,
		South = 4,
		West = 8,		
	}
}
