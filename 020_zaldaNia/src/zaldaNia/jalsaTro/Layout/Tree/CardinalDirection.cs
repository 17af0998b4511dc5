/*
 * Uses int values 0 to 3, running clockwise from North.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum CardinalDirection : int
	{
		North = 0,
		East = 1,
		South = 2,
		West = 3
	}
}
