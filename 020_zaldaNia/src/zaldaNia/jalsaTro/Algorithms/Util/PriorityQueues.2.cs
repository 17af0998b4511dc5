/*
 * Priority queues keyed by Node with double, int and object priorities, plus a write-only int
 * sink. All three queues share Add, Update, RemoveMin, Min, Contains, GetPriority, Clear and
 * Empty. Only the object queue has Size, and only the other two have Dispose.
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
    void Update(Node n, double priority);
    void Clear();
    double GetPriority(Node n);
    void Dispose();
  }

  public interface IValueSink
  {
    int Value { set; }
  }

  public interface IIntPriorityQueue
  {
    bool Empty { get; }
    bool Contains(Node n);
    void Add(Node n, int priority);
    Node Min { get; }
    Node RemoveMin();
    void Update(Node n, int priority);
    void Clear();
    int GetPriority(Node n);
    void Dispose();
  }

  public interface IObjectPriorityQueue
  {
    void Add(Node v, object priority);
    void Update(Node v, object priority);
    Node RemoveMin();
    Node Min { get; }
    void Clear();
    bool Contains(Node v);
    object GetPriority(Node v);
    bool Empty { get; }
    int Size();
  }
}
