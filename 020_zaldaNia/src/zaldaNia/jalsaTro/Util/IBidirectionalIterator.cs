/*
 * Extends IForwardIterator with backward movement through HasPrevious and Previous, next and
 * previous index queries, and Add and Set that each take an object.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IBidirectionalIterator : IForwardIterator
	{
		void Add(object o);

		bool HasPrevious
		{
			get;
		}

		int NextIndex();

		object Previous();

		int PreviousIndex();

		void Set(object o);
	}
}
