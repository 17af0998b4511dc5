/*
 * Declares a min priority queue of nodes keyed by object priorities, with decrease-key,
 * membership, clearing and a size query.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util{
	public interface IObjectPriorityQueue{
		void Add(Node v,object priority);
		void DecreasePriority(Node v,object priority);
		Node RemoveMin();
		Node Min{get;}
		void Clear();
		bool Contains(Node v);
		object GetPriority(Node v);
		bool Empty{get;}
		int Size();
	}

}
