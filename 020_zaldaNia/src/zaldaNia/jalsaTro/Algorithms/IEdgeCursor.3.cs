/*
 * Adds edge access, backward stepping and invalidation to the ICursor contract.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IEdgeCursor : ICursor
	{
		Edge Edge { get; }

		void Prev();

		void Invalidate();
	}
}
