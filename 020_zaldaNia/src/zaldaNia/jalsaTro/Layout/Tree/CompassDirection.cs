/*
 * Four int-backed directions that run clockwise from North at 0 to West at 3.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum CompassDirection
	{
		North,
		East,
		South,
		West
	}
}
