/*
 * A node queue whose priorities are arbitrary objects; unlike the int and double variants it
 * reports Size and declares no Dispose.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IObjectPriorityQueue
	{
		void Add(Node v, object priority);

		void DecreasePriority(Node v, object priority);

		Node ExtractMin();

		Node Min { get; }

		void Clear();

		bool Contains(Node v);

		object GetPriority(Node v);

		bool Empty { get; }

		int Size();
	}
}
