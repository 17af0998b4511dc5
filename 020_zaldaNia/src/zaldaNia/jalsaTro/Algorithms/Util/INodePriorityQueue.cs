/*
 * Declares a min priority queue of nodes keyed by int priorities, with decrease-key, membership
 * tests and clearing.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util{
	public interface INodePriorityQueue{
		bool Empty{get;}
		bool Contains(Node n);
		void Add(Node n,int priority);
		Node Min{get;}
		Node RemoveMin();
		void DecreasePriority(Node n,int priority);
		void Clear();
		int GetPriority(Node n);
		void Dispose();
	}

}
