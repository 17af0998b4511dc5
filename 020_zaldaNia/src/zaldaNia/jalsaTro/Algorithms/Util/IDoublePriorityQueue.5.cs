using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A priority queue over <code>Node</code> instances with double priorities.
	/// </summary>
	public interface IDoublePriorityQueue
	{
		bool Empty
		{ get; }
		
		bool Contains(Node n);
		
		void Add(Node n, double priority);
		
		/// <summary>
		/// Removes the entry with the smallest priority and returns it.
		/// </summary>
		Node RemoveMin();
		
		Node Min
		{ get; }
		
		/// <summary>
		/// Changes the priority of a node that is already in the queue.
		/// </summary>
		void UpdatePriority(Node n, double priority);
		
		void Clear();
		
		double GetPriority(Node n);
		
		void Dispose();
	}
}
