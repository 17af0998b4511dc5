namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
	/// Declares a min-priority queue of Node keyed by int. Its members match the double variant,
	/// including Dispose.
	/// </summary>
	public interface IIntPriorityQueue {
		bool Empty { get; }
		bool Contains(Node n);
		void Add(Node n, int priority);
		Node Min { get; }
		Node RemoveMin();
		void DecreasePriority(Node n, int priority);
		void Clear();
		int GetPriority(Node n);
		void Dispose();
	}
}
