namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
	/// Declares a min-priority queue of Node with object priorities. It has a Size method and no
	/// Dispose.
	/// </summary>
	public interface IObjectPriorityQueue {
		void Add(Node v, object priority);
		void DecreasePriority(Node v, object priority);
		Node RemoveMin();
		Node Min { get; }
		void Clear();
		bool Contains(Node v);
		object GetPriority(Node v);
		bool Empty { get; }
		int Size();
	}
}
