/*
 * Bit values 1, 2, 4 and 8 for North, East, South and West. For example, North OR South gives 5.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum DirectionFlags : sbyte
	{
		North = 1,
		East,
		South = 4,
		West = 8
	}
}
