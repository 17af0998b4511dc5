/*
 * Node min-queue whose priorities are arbitrary objects. Unlike the numeric variants it reports
 * Size and has no Dispose.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public interface IObjectPriorityQueue
  {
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
