/*
 * Places an item before or after a reference; Before is 1 and After is 0.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public enum RelativePosition
	{
		Before = 1,
		After = 0
	}
}
