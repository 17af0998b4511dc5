/*
 * Adds node access, backward stepping and invalidation to the ICursor contract.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeCursor : ICursor
	{
		Node Node { get; }

		void Prev();

		void Invalidate();
	}
}
