/*
 * A queue of nodes keyed by double priorities, where Min and RemoveMin yield the node with the
 * smallest priority.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
	public interface IDoublePriorityQueue {
		bool Empty { get; }

		bool Contains(Node n);

		void Add(Node n, double priority);

		Node RemoveMin();

		Node Min { get; }

		void Update(Node n, double priority);

		void Clear();

		double GetPriority(Node n);

		void Dispose();
	}
}
