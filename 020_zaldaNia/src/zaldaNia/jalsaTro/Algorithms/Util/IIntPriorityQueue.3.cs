/*
 * The same node queue contract as IDoublePriorityQueue, but with int priorities for adding and
 * decrease-key.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IIntPriorityQueue
	{
		bool Empty { get; }

		bool Contains(Node n);

		void Add(Node n, int priority);

		Node Min { get; }

		Node ExtractMin();

		void DecreasePriority(Node n, int priority);

		void Clear();

		int GetPriority(Node n);

		void Dispose();
	}
}
