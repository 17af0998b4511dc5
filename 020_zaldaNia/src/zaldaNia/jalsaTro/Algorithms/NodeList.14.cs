using System.Collections.Generic;
namespace zaldaNia.jalsaTro.Algorithms
{
    /// <summary>
    /// Specialized list that contains <see cref="Node"/> objects.
    /// </summary>
    public class NodeList : LinkedListBase, IEnumerable<Node> {
        /// <summary>
        /// Creates an empty NodeList.
        /// </summary>
        public NodeList() {}
        
        /// <summary>
        /// Creates a NodeList containing the nodes of a given cursor.
        /// </summary>
        public NodeList(INodeCursor c) : base((NodeSequence)c) {}

        /// <summary>
        /// Creates a NodeList with all <see cref="Node"/>s of a given cursor
        /// that fulfill a predicate.
        /// </summary>
        public NodeList(INodeCursor nc, NodePredicate predicate) : base((NodeSequence)nc, predicate) {}

        /// <summary>
        /// Creates a NodeList with the nodes of a given sequence.
        /// </summary>
        public NodeList(zaldaNia.jalsaTro.Util.YList it) : base(it) {
        }

        /// <summary>
        /// Creates a NodeList containing a given array of Nodes.
        /// </summary>
        public NodeList(Node[] a) {
            for (int i = 0; i < a.Length; ++i) {
                AddLast(a[i]);
            }
        }

        /// <summary>
        /// Creates a NodeList containing a single node.
        /// </summary>
        public NodeList(Node v) {
            AddLast(v);
        }

        /// <summary>
        /// Creates a nodelist that contains the same
        /// nodes as another nodelist.
        /// </summary>
        public NodeList(NodeList list) : this(list.Nodes()) {}

        /// <summary>
        /// Gets a cursor enabling <see cref="Node"/> access to 
        /// the nodes in the list.
        /// </summary>
        public virtual INodeCursor Nodes() {
            return new NodeCursor(this);
        }

        /// <summary>
        /// Gets the first <see cref="Node"/> in this list.
        /// </summary>
        public virtual Node FirstNode() {
            return (Node)First;
        }

        /// <summary>
        /// Gets the last <see cref="Node"/> in this list.
        /// </summary>
        public virtual Node LastNode() {
            return (Node)Last;
        }

        /// <summary>
        /// If list is a stack: returns and removes "top" <see cref="Node"/>
        /// </summary>
        public virtual Node PopNode() {
            return (Node)Pop();
        }

        /// <summary>
        /// Returns contents of NodeList as <see cref="Node"/>[]
        /// </summary>
        public virtual Node[] ToNodeArray() {
            return (Node[])ToArray(new Node[Count]);
        }

        /// <summary>
        /// Returns an object that implements <see cref="System.Collections.Generic.IEnumerator{Node}"/>
        /// interface. Could be used in C# foreach statement.
        /// </summary>
        public System.Collections.Generic.IEnumerator<Node> GetEnumerator() 
        {
            return new @in.EnumeratorAdapter<Node>(CreateEnumerator());
        }

        /// <summary>
        /// The cursor class for the nodes of a NodeList.
        /// </summary>
        internal class NodeCursor : LinkedListBase.CursorBase, INodeCursor
        {
            private readonly NodeList m_list;

            /// <summary>
            /// Cursor constructor.
            /// </summary>
            /// <param name="list">The list to iterate over.</param>
            internal NodeCursor(NodeList list)
                : base(list)
            {
                m_list = list;
            }

            /// <summary>
            /// The node referenced by this cursor.
            /// </summary>
            public virtual Node Node
            {
                get
                {
                    return (Node)base.Current;

                }
            }

            /// <summary>
            /// Moves the cursor to the next element.
            /// If the cursor is no longer valid afterwards,
            /// it is moved to the first element.
            /// </summary>
            public virtual void AdvanceToNext()
            {
                base.Next();
                if (!base.Ok)
                {
                    SetToFirst();
                }
            }

            /// <summary>
            /// Moves the cursor to the previous element.
            /// If the cursor is no longer valid afterwards,
            /// it is moved to the last element.
            /// </summary>
            public virtual void StepBack()
            {
                Previous();
                if (!base.Ok)
                {
                    SetToLast();
                }
            }
        }
    }
}
