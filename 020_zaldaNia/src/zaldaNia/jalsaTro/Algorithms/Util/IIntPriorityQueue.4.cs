using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A priority queue over <code>Node</code> instances with integer priorities.
	/// </summary>
	public interface IIntPriorityQueue
	{
		bool Empty
		{ get; }
		
		bool Contains(Node n);
		
		/// <summary>
		/// Smaller numbers come out first.
		/// </summary>
		void Add(Node n, int priority);
		
		Node Min
		{ get; }
		
		/// <summary>
		/// Removes and returns the node with the lowest int priority.
		/// </summary>
		Node RemoveMin();
		
		void UpdatePriority(Node n, int priority);
		
		void Clear();
		
		int GetPriority(Node n);
		
		void Dispose();
	}
}
