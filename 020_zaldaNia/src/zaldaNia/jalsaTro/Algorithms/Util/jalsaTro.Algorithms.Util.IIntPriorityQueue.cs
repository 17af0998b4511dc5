/*
 * The integer-keyed counterpart of the double queue: nodes enter with int priorities, and
 * RemoveMin takes the smallest.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
	public interface IIntPriorityQueue {
		bool Empty { get; }

		bool Contains(Node n);

		void Add(Node n, int priority);

		Node Min { get; }

		Node RemoveMin();

		void Update(Node n, int priority);

		void Clear();

		int GetPriority(Node n);

		void Dispose();
	}
}
