/*
 * Extends IIterator with backward movement, index queries, and Add and Set of object elements.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IListIterator : IIterator
	{
        void Add(object o);

        bool HasPrevious { get; }
		int NextIndex();
		object Previous();
        int PreviousIndex();
        void Set(object o);
	}
}
