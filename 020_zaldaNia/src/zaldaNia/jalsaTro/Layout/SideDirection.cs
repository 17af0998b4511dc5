/*
 * Each named side has its own bit; Any is zero.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum SideDirection : sbyte
	{
		Any = 0,
		North = 1,
		South = 2,
		East = 4,
		West = 8,
	}
}
