/*
 * Extends the cursor contract so that each step also yields the current hjblml point.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	public interface IPointCursor : ICursor
	{
		hjblml Point { get; }
	}
}
