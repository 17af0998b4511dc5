/*
 * Declares a write-only int sink and a queue of nodes keyed by double priorities. The queue
 * exposes its minimum through Min and DequeueMin, and also offers lookup, update, clearing and
 * disposal.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
    public interface IIntSink {
        int Value {
            set;
        }
    }

    public interface IPriorityQueue {
        bool Empty {
            get;
        }

        bool Contains(Node n);

        void Add(Node n, double priority);

        Node DequeueMin();

        Node Min {
            get;
        }

        void UpdatePriority(Node n, double priority);

        void Clear();

        double GetPriority(Node n);

        void Dispose();
    }
}
