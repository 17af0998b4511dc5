/*
 * Declares priority-queue contracts over graph nodes that differ mainly in priority type: int,
 * double or any object. Each one adds, re-prioritizes, reads or removes the minimum, tests
 * membership and clears; IValueSetter is a write-only int sink.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
    public interface IValueSetter
    {
        int Value { set; }
    }

    public interface IIntPriorityQueue
    {
        bool Empty { get; }
        bool Contains(Node n);
        void Add(Node n, int priority);
        Node Min { get; }
        Node DequeueMin();
        void UpdatePriority(Node n, int priority);
        void Clear();
        int GetPriority(Node n);
        void Dispose();
    }

    public interface IDoublePriorityQueue
    {
        bool Empty { get; }
        bool Contains(Node n);
        void Add(Node n, double priority);
        Node DequeueMin();
        Node Min { get; }
        void UpdatePriority(Node n, double priority);
        void Clear();
        double GetPriority(Node n);
        void Dispose();
    }

    /// <summary>
    /// Unlike the int and double variants, this one reports its element count through Size() and
    /// declares no Dispose.
    /// </summary>
    public interface IPriorityQueue
    {
        void Add(Node v, object priority);
        void UpdatePriority(Node v, object priority);
        Node DequeueMin();
        Node Min { get; }
        void Clear();
        bool Contains(Node v);
        object GetPriority(Node v);
        bool Empty { get; }
        int Size();
    }
}
