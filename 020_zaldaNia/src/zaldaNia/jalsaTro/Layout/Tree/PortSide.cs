/*
 * North to West are 0 to 3, as in CompassDirection; Any is -1 and None is -2.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortSide : sbyte
	{
		None = -2,
		Any = -1,
		North = 0,
		East = 1,
		South = 2,
		West = 3,
	}
}
