/*
 * Keeps, as a doubly linked chain in source order, the items of a source list that passed a
 * predicate at construction, with a dictionary from item to node so lookups and unlinking need no
 * walk. Items given to Add go into a pending set first. IntegratePending merges them into the
 * chain at their source position, and GetEnumerator and the indexer both call it before reading.
 * Count already includes pending items. Add and Remove bump a version counter that each Enumerator
 * copies, so enumerating after such a change throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Utils;

namespace zaldaNia.layout.grouping
{
    internal class FilteredListEnumerable<T> : IListEnumerable<T>, IEnumerable<T>, IEnumerable where T : class
    {
        /// <summary>
        /// Kept so IntegratePending can recover where pending items belong. It assumes source
        /// yields the linked items in the same relative order as the chain.
        /// </summary>
        private readonly IListEnumerable<T> source;
        /// <summary>
        /// An item is never both pending and linked: Add skips linked items, and IntegratePending
        /// removes from here each item it links.
        /// </summary>
        private readonly HashSet<T> pending = new HashSet<T>();
        private readonly Dictionary<T, FilteredListEnumerable<T>.Node> nodes = new Dictionary<T, FilteredListEnumerable<T>.Node>();
        private FilteredListEnumerable<T>.Node head;
        private FilteredListEnumerable<T>.Node tail;
        /// <summary>
        /// Bumped only by Add and Remove when they change something; enumerators compare against it
        /// in CheckState.
        /// </summary>
        private int version;

        public FilteredListEnumerable(IListEnumerable<T> source, Predicate<T> test)
        {
            this.source = source;
            // The predicate is applied only here; items passed to Add later are accepted without a
            // test. Append uses Dictionary.Add, so a source yielding the same passing item twice
            // throws ArgumentException.
            using (IEnumerator<T> enumerator = source.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    T current = enumerator.Current;
                    if (test(current))
                        this.Append(current);
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Merging before the enumerator is built means its version snapshot is taken after the
            // chain holds every placeable pending item.
            this.IntegratePending();
            return (IEnumerator<T>) new FilteredListEnumerable<T>.Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator) this.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return this.nodes.Count + this.pending.Count;
            }
        }

        public T this[int index]
        {
            get
            {
                // Pending items are placed first, and only linked items are counted, so the
                // bounds check stays valid.
                this.IntegratePending();
                int count = this.nodes.Count;
                if (index < 0)
                    throw new ArgumentOutOfRangeException(nameof (index));
                if (index >= count)
                    throw new ArgumentOutOfRangeException(nameof (index));

                // The last index is answered from tail without a walk. Any other index walks Next
                // from head, so with count 5, index 2 takes two steps and index 4 none.
                if (index == count - 1)
                    return this.tail.Item;
                FilteredListEnumerable<T>.Node node = this.head;
                int i = 0;
                while (i < index)
                {
                    node = node.Next;
                    ++i;
                }
                return node.Item;
            }
        }

        public void Add(T item)
        {
            // A repeated pending item makes HashSet.Add return false, so the version stays put and
            // live enumerators keep working.
            if (this.nodes.ContainsKey(item))
                return;
            if (this.pending.Add(item))
                ++this.version;
        }

        public void Remove(T item)
        {
            // Removing an item that is neither pending nor linked changes nothing and leaves the
            // version unchanged.
            if (this.pending.Contains(item))
            {
                this.pending.Remove(item);
                ++this.version;
            }
            else
            {
                FilteredListEnumerable<T>.Node x;
                if (this.nodes.TryGetValue(item, out x))
                {
                    // A null previous means the node was head and a null next means it was tail;
                    // resetting head or tail keeps both chain ends correct, e.g. removing the only
                    // node leaves both null.
                    FilteredListEnumerable<T>.Node next = x.Next;
                    FilteredListEnumerable<T>.Node previous = x.Previous;
                    if (previous != null)
                        previous.Next = next;
                    else
                        this.head = next;
                    if (next != null)
                        next.Previous = previous;
                    else
                        this.tail = previous;
                    this.nodes.Remove(item);
                    ++this.version;
                }
            }
        }

        public bool Contains(T item)
        {
            if (!this.pending.Contains(item))
                return this.nodes.ContainsKey(item);
            else
                return true;
        }

        private FilteredListEnumerable<T>.Node Append(T item)
        {
            // Links the new node after the current tail, or makes it head when the chain is empty;
            // used only while the constructor walks source in order.
            FilteredListEnumerable<T>.Node last = this.tail;
            FilteredListEnumerable<T>.Node x = new FilteredListEnumerable<T>.Node()
            {
                Previous = last,
                Item = item
            };
            if (last != null)
                last.Next = x;
            else
                this.head = x;
            this.tail = x;
            this.nodes.Add(item, x);
            return x;
        }

        private FilteredListEnumerable<T>.Node InsertAfter(T item, FilteredListEnumerable<T>.Node predecessor)
        {
            FilteredListEnumerable<T>.Node x = new FilteredListEnumerable<T>.Node()
            {
                Previous = predecessor,
                Item = item
            };
            FilteredListEnumerable<T>.Node next;
            // A null predecessor means insert at the front, so the old head becomes the new node's
            // Next.
            if (predecessor == null)
            {
                next = this.head;
                this.head = x;
            }
            else
            {
                next = predecessor.Next;
                predecessor.Next = x;
            }
            x.Next = next;
            if (next != null)
                next.Previous = x;
            else
                this.tail = x;
            this.nodes.Add(item, x);
            return x;
        }

        /// <summary>
        /// Walks source once, with x as the next linked node expected and previous as the last one
        /// passed. Example: source [a,b,c,d], chain [a,d], pending {c}. a matches x, so previous=a
        /// and x=d. b is neither pending nor x and is skipped. c is pending, so it is inserted
        /// after a, giving [a,c,d]. Pending is then empty and the walk stops. Pending items that
        /// source never yields stay pending.
        /// </summary>
        private void IntegratePending()
        {
            if (this.pending.Count == 0)
                return;
            FilteredListEnumerable<T>.Node previous = null;
            FilteredListEnumerable<T>.Node x = this.head;
            foreach (T current in this.source)
            {
                if (!this.pending.Contains(current))
                {
                    // Compared by reference, while the pending set and dictionary use the default
                    // equality comparer for T.
                    if (x != null && (object) x.Item == (object) current)
                    {
                        previous = x;
                        x = x.Next;
                    }
                    continue;
                }
                previous = this.InsertAfter(current, previous);
                // After the insert, x is again the node that followed previous, so matching
                // resumes where it stopped.
                x = previous.Next;
                this.pending.Remove(current);
                // Stops as soon as nothing is left, so the rest of source is not walked.
                if (this.pending.Count == 0)
                    return;
            }
        }

        private class Node
        {
            public FilteredListEnumerable<T>.Node Previous;
            public FilteredListEnumerable<T>.Node Next;
            public T Item;
        }

        private class Enumerator : IEnumerator<T>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Set to null by Dispose; CheckState uses that to detect use after disposal.
            /// </summary>
            private FilteredListEnumerable<T> owner;
            private int version;
            private FilteredListEnumerable<T>.Node current;
            /// <summary>
            /// Separates "before the first MoveNext" from "past the end", since current is null in
            /// both states.
            /// </summary>
            private bool notStarted = true;

            public Enumerator(FilteredListEnumerable<T> parent)
            {
                this.owner = parent;
                this.version = parent.version;
            }

            private void CheckState()
            {
                if (this.owner == null)
                    throw new ObjectDisposedException("This enumerator has already been disposed");
                if (this.version != this.owner.version)
                    throw new InvalidOperationException("The enumerable has been modified.");
            }

            public void Dispose()
            {
                this.owner = (FilteredListEnumerable<T>) null;
                this.current = (FilteredListEnumerable<T>.Node) null;
            }

            public bool MoveNext()
            {
                this.CheckState();
                // The first call starts at head. Later calls follow Next, and once current is null
                // it stays null, so repeated calls past the end keep returning false.
                if (this.notStarted)
                {
                    this.current = this.owner.head;
                    this.notStarted = false;
                }
                else if (this.current != null)
                    this.current = this.current.Next;
                return this.current != null;
            }

            public void Reset()
            {
                // Rewinds without checking or refreshing the version snapshot, so after a
                // modification the next MoveNext still throws.
                this.notStarted = true;
                this.current = (FilteredListEnumerable<T>.Node) null;
            }

            public T Current
            {
                get
                {
                    this.CheckState();
                    // Both states hold a null current, so the notStarted flag picks the message.
                    if (this.notStarted)
                        throw new InvalidOperationException("Enumerator has not been initialized.");
                    if (this.current == null)
                        throw new InvalidOperationException("Enumerator past end.");
                    return this.current.Item;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return (object) this.Current;
                }
            }
        }
    }
}
