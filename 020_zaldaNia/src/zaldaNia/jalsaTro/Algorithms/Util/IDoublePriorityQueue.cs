namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
	/// Declares a min-priority queue of Node keyed by double. It supports add, contains, Min,
	/// RemoveMin, DecreasePriority, GetPriority, Clear and Dispose.
	/// </summary>
	public interface IDoublePriorityQueue {
		bool Empty { get; }
		bool Contains(Node n);
		void Add(Node n, double priority);
		Node RemoveMin();
		Node Min { get; }
		void DecreasePriority(Node n, double priority);
		void Clear();
		double GetPriority(Node n);
		void Dispose();
	}
}
