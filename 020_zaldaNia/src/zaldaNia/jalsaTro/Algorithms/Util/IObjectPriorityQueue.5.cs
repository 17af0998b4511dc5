using System;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A priority queue over <code>Node</code> instances with object priorities.
	/// </summary>
	public interface IObjectPriorityQueue
	{
		/// <summary>
		/// The order between object priorities is not defined by this interface.
		/// </summary>
		void Add(Node v, Object priority);
		
		void UpdatePriority(Node v, Object priority);
		
		Node RemoveMin();
		
		Node Min
		{ get; }
		
		void Clear();
		
		bool Contains(Node v);
		
		Object GetPriority(Node v);
		
		bool Empty
		{ get; }
		
		/// <summary>
		/// A method here, whereas the other queues expose no size.
		/// </summary>
		int Size();
	}
}
