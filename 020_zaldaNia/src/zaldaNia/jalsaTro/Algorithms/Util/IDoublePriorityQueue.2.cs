/*
 * Min-priority queue of nodes with double priorities, supporting membership tests, decrease-key,
 * priority lookup, clearing and disposal.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public interface IDoublePriorityQueue
  {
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
