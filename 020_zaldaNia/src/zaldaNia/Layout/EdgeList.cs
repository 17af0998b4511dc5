/*
 * A YList specialised to edges. Its constructors fill it from an array, a cursor (optionally
 * filtered by a predicate), a sequence, a single edge or another EdgeList. The accessors cast the
 * stored objects back to Edge. EdgeListCursor and GetEnumerator give typed views over the same
 * items.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout
{
    /// <summary>
    /// A list of edges.
    /// </summary>
    public class EdgeList : YList, IEnumerable<Edge>, IEnumerable
    {
        public EdgeList()
        {
        }

        public EdgeList([NotNull] Edge[] edges)
        {
            for (int i = 0; i < edges.Length; i++)
            {
                AddLast(edges[i]);
            }
        }

        public EdgeList([NotNull] IEdgeCursor c) : base((ICursor)c)
        {
        }

        public EdgeList([NotNull] IEdgeCursor ec, [NotNull] IDataProvider predicate) : base((ICursor)ec, predicate)
        {
        }

        internal EdgeList([NotNull] IEdgeSequence items) : base(items)
        {
        }

        public EdgeList([NotNull] Edge e)
        {
            AddLast(e);
        }

        /// <summary>
        /// Copies another list by walking it through its edge cursor.
        /// </summary>
        public EdgeList([NotNull] EdgeList edgeList) : this(edgeList.Edges())
        {
        }

        [NotNull]
        public IEdgeCursor Edges()
        {
            return new EdgeListCursor(this);
        }

        [CanBeNull]
        public Edge FirstEdge()
        {
            return (Edge)First;
        }

        [CanBeNull]
        public Edge LastEdge()
        {
            return (Edge)Last;
        }

        [CanBeNull]
        public Edge PopEdge()
        {
            return (Edge)Pop();
        }

        [NotNull]
        public Edge[] ToEdgeArray()
        {
            // The target array is sized to Count, so ToArray fills it exactly and the cast to
            // Edge[] holds.
            return (Edge[])ToArray(new Edge[Count]);
        }

        public IEnumerator<Edge> GetEnumerator()
        {
            return new CollectionAdapters.TypedEnumerator<Edge>(GetRawEnumerator());
        }

        internal class EdgeListCursor : YList.ListCursor, IEdgeCursor, ICursor
        {
            private readonly EdgeList list;

            public Edge Edge
            {
                get
                {
                    return (Edge)Current;
                }
            }

            /// <summary>
            /// Wraps around: stepping past the last edge moves to the first. On a non-empty list
            /// the cursor therefore stays Ok, while on an empty one Ok stays false.
            /// </summary>
            public void CyclicNext()
            {
                Next();
                if (!Ok)
                {
                    ToFirst();
                }
            }

            /// <summary>
            /// Mirror of CyclicNext: stepping before the first edge jumps to the last.
            /// </summary>
            public void CyclicPrev()
            {
                Prev();
                if (!Ok)
                {
                    ToLast();
                }
            }

            internal EdgeListCursor(EdgeList list) : base(list)
            {
                this.list = list;
            }
        }
    }
}
