/*
 * Bidirectional iterator that adds Previous, index queries, Add and Set.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IListIterator: IIterator
	{
		void Add(object o);

		bool HasPrevious{get;}

		int GetPreviousIndex();

		object Previous();

		int GetNextIndex();

		void Set(object o);
	}
}
