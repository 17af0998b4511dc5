/*
 * Declares two node priority queues that mirror the double-keyed queue's operations. One is keyed
 * by arbitrary objects and adds a Size method but has no Dispose; the other is keyed by ints and
 * has Dispose but no Size. How object priorities compare is left to implementations.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
    public interface IObjectPriorityQueue {
        void Add(Node v, object priority);

        void UpdatePriority(Node v, object priority);

        Node DequeueMin();

        Node Min {
            get;
        }

        void Clear();

        bool Contains(Node v);

        object GetPriority(Node v);

        bool Empty {
            get;
        }

        int Size();
    }

    public interface IIntPriorityQueue {
        bool Empty {
            get;
        }

        bool Contains(Node n);

        void Add(Node n, int priority);

        Node Min {
            get;
        }

        Node DequeueMin();

        void UpdatePriority(Node n, int priority);

        void Clear();

        int GetPriority(Node n);

        void Dispose();
    }
}
