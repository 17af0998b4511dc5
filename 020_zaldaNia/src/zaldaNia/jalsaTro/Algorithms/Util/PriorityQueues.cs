/*
 * Declares three priority-queue contracts keyed by Node that differ in the type of priority: int,
 * double or object. Each one supports insertion, looking up the minimum, DecreasePriority,
 * membership tests and Clear. The int queue removes its minimum with RemoveMin, while the other
 * two use Dequeue. Only the object queue reports a Size, and only the int and double queues
 * declare Dispose.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IIntPriorityQueue
	{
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

	public interface IDoublePriorityQueue
	{
		bool Empty { get; }
		bool Contains(Node n);
		void Add(Node n, double priority);
		Node Dequeue();
		Node Min { get; }
		void DecreasePriority(Node n, double priority);
		void Clear();
		double GetPriority(Node n);
		void Dispose();
	}

	public interface IObjectPriorityQueue
	{
		void Add(Node v, object priority);
		void DecreasePriority(Node v, object priority);
		Node Dequeue();
		Node Min { get; }
		void Clear();
		bool Contains(Node v);
		object GetPriority(Node v);
		bool Empty { get; }
		int Size();
	}
}
