/*
 * North to West use CardinalDirection's values 0 to 3; Any is -1 and None is -2.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ConnectorDirection : sbyte
	{
		None = -2,
		Any = -1,
		North = 0,
		East = 1,
		South = 2,
		West = 3
	}
}
