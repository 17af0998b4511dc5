/*
 * Declares a queue of nodes with double priorities, offering extract-min, decrease-key, membership
 * and priority lookup, clearing and disposal.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IDoublePriorityQueue
	{
		bool Empty { get; }

		bool Contains(Node n);

		void Add(Node n, double priority);

		Node ExtractMin();

		Node Min { get; }

		void DecreasePriority(Node n, double priority);

		void Clear();

		double GetPriority(Node n);

		void Dispose();
	}
}
