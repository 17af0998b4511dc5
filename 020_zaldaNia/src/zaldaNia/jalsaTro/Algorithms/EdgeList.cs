namespace zaldaNia.jalsaTro.Algorithms {
    /// <summary>
    /// A doubly linked list of edges. Objects of this class support the standard access
    /// methods for iterating the list, plus typed methods for extracting the elements at the ends of the
    /// list.
    /// <para>
    /// Objects of this class are modifiable, so they should not be stored in structures that assume
    /// their immutability (such as hash sets or maps).
    /// </para>
    /// </summary>
    /// <seealso cref="Edge"/>
    public class EdgeList : DoublyLinkedList, System.Collections.Generic.IEnumerable<Edge> {
        /// <summary>
        /// Constructs an empty list.
        /// </summary>
        /// <seealso cref="EdgeList(Edge[])"/>
        /// <seealso cref="EdgeList(Edge)"/>
        /// <seealso cref="EdgeList(EdgeList)"/>
        /// <seealso cref="EdgeList(IEdgeCursor)"/>
        public EdgeList() {
        }

        /// <summary>
        /// Constructs a new list containing the elements of the passed in array, in their order.
        /// </summary>
        /// <param name="a"> the array to load the list from </param>
        /// <seealso cref="EdgeList()"/>
        /// <seealso cref="EdgeList(Edge)"/>
        /// <seealso cref="EdgeList(EdgeList)"/>
        /// <seealso cref="EdgeList(IEdgeCursor)"/>
        public EdgeList(Edge[] a) {
            for (int i = 0; i < a.Length; i++) {
                AddLast(a[i]);
            }
        }

        /// <summary>
        /// Constructs a new list containing the elements of the passed in edge cursor, in the order
        /// that the edge cursor iterates.
        /// </summary>
        /// <param name="c"> the edge cursor to load the list from </param>
        /// <seealso cref="EdgeList()"/>
        /// <seealso cref="EdgeList(Edge)"/>
        /// <seealso cref="EdgeList(EdgeList)"/>
        public EdgeList(IEdgeCursor c) : base(c) {
        }

        /// <summary>
        /// Constructs a new list containing the elements of the passed in edge cursor, in the order
        /// that the edge cursor iterates, which are not discarded by the given predicate.
        /// </summary>
        /// <param name="ec"> the edge cursor to load the list from </param>
        /// <param name="predicate"> this predicate is checked for every edge in ec </param>
        public EdgeList(IEdgeCursor ec, IDataAccessor predicate) : base(ec, predicate) {
        }

        /// <summary>
        /// Creates a new edge list from the given iterator.
        /// </summary>
        /// <param name="it"> the iterator over the edges that should be added to the new edge list </param>
        public EdgeList(zaldaNia.jalsaTro.Util.IIterator it) : base(it) {
        }

        /// <summary>
        /// Constructs a new list containing the passed in element.
        /// </summary>
        /// <param name="e"> the element to be inserted in the list </param>
        /// <seealso cref="EdgeList()"/>
        /// <seealso cref="EdgeList(Edge[])"/>
        /// <seealso cref="EdgeList(EdgeList)"/>
        /// <seealso cref="EdgeList(IEdgeCursor)"/>
        public EdgeList(Edge e) {
            AddLast(e);
        }

        /// <summary>
        /// Constructs a new list initialized with a copy of the passed in list.
        /// </summary>
        /// <param name="edgeList"> the list to be copied </param>
        /// <seealso cref="EdgeList()"/>
        /// <seealso cref="EdgeList(Edge[])"/>
        /// <seealso cref="EdgeList(Edge)"/>
        /// <seealso cref="EdgeList(IEdgeCursor)"/>
        public EdgeList(EdgeList edgeList) : this(edgeList.Edges()) {
        }

        /// <summary>
        /// Returns a cursor over the elements in the list.
        /// </summary>
        public virtual IEdgeCursor Edges() {
            return new EdgeCursor(this);
        }

        /// <summary>
        /// Returns the first edge in this list. </summary>
        /// <returns> the head of the list. </returns>
        public virtual Edge FirstEdge() {
            return (Edge)First;
        }

        /// <summary>
        /// Returns the last edge in this list. </summary>
        /// <returns> the tail of the list. </returns>
        public virtual Edge LastEdge() {
            return (Edge)Last;
        }

        /// <summary>
        /// Removes and returns the first edge in this list. </summary>
        /// <returns> the head of the list  removed from the list. </returns>
        public virtual Edge PopEdge() {
            return (Edge)Pop();
        }

        /// <summary>
        /// Returns the edges of this list as an array, in their order.
        /// </summary>
        public virtual Edge[] ToEdgeArray() {
            return (Edge[])ToArray(new Edge[Count]);
        }

        /// <summary>
        /// Returns an enumerator over the elements in the list in their order.
        /// </summary>
        public System.Collections.Generic.IEnumerator<Edge> GetEnumerator() {
            return new zaldaNia.jalsaTro.Util.CollectionHelper.EnumeratorAdapter<Edge>(GetIterator());
        }

        /// <summary>
        /// A cursor over the edges of an <see cref="EdgeList"/>.
        /// </summary>
        /// <seealso cref="EdgeList.Edges()"/>
        internal class EdgeCursor : DoublyLinkedList.CellCursor, IEdgeCursor {
            private readonly EdgeList list;

            /// <summary>
            /// Retrieves the current edge in this cursor.
            /// </summary>
            /// <value> the edge pointed to by this cursor. </value>
            public virtual Edge Edge {
                get {
                    return (Edge) Current;
                }
            }

            public virtual void NextCyclic() {
                Next();
                if (!Ok) {
                    Reset2();
                }
            }

            public virtual void PreviousCyclic() {
                Previous2();
                if (!Ok) {
                    SeekToEnd();
                }
            }

            /// <summary>
            /// Constructs a new cursor. </summary>
            /// <param name="list"> the list to iterate over. </param>
            internal EdgeCursor(EdgeList list) : base(list) {
                this.list = list;
            }
        }
    }
}
