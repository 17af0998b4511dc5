/*
 * The compass directions 0 to 3 in the same order as CompassDirection, plus None at -2 and Any at
 * -1.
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
