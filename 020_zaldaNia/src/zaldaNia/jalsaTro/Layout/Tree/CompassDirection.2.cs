/*
 * Int-backed directions running clockwise from North 0 to West 3.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum CompassDirection
	{
		North = 0,
		East = 1,
		South = 2,
		West = 3,
	}
}
