/*
 * Real sides run 0 to 3 clockwise from North; Any is -1 and None is -2.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ConnectorDirection : sbyte
	{
		None = -2,
		Any = -1,
		North,
		East,
		South,
		West
	}
}
