/*
 * Any is 0, then North 1, South 2, East 4 and West 8, the same bit values as PortSides.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum SideFilter : sbyte
	{
		Any,
		North,
		South,
		East = 4,
		West = 8
	}
}
