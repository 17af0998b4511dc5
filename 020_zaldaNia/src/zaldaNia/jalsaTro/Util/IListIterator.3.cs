/*
 * Extends IObjectIterator with backward movement, index queries, insertion through Add, and
 * replacement through Set.
 */
namespace zaldaNia.jalsaTro.Util {
	public interface IListIterator : IObjectIterator {
		void Add(object o);

		bool HasPrevious { get; }

		int NextIndex();

		object Previous();

		int PreviousIndex();

		void Set(object o);
	}
}
