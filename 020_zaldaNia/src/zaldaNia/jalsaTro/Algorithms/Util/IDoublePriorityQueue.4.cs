/*
 * Declares a min priority queue of nodes keyed by double priorities, with decrease-key, membership
 * tests and clearing.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util{
	public interface IDoublePriorityQueue{
		bool Empty{get;}
		bool Contains(Node n);
		void Add(Node n,double priority);
		Node RemoveMin();
		Node Min{get;}
		void DecreasePriority(Node n,double priority);
		void Clear();
		double GetPriority(Node n);
		void Dispose();
	}

}
