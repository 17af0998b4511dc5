/*
 * A list of Node items that stores them through its EdgeList base and casts elements back to Node
 * on the way out. It can be filled from cursors (optionally filtered by an IDataProvider), from
 * iterators, from an array, from a single node or from another NodeList. It can be walked by a
 * NodeListCursor or by a generic enumerator wrapped around GetNodeEnumerator.
 */
namespace zaldaNia.jalsaTro.Algorithms {
    public class NodeList : EdgeList, System.Collections.Generic.IEnumerable<Node> {
        public NodeList() {
        }
        public NodeList(INodeCursor c) : base(c) {
        }
        public NodeList(INodeCursor nc, IDataProvider predicate) : base(nc, predicate) {
        }
        public NodeList(global::zaldaNia.jalsaTro.Util.IIterator it) : base(it) {
        }
        /// <summary>
        /// Appends in array order, so index 0 becomes the first node.
        /// </summary>
        public NodeList(Node[] a) {
            for (int i = 0; i < a.Length; i++) {
                AddLast(a[i]);
            }
        }
        public NodeList(Node v) {
            AddLast(v);
        }
        /// <summary>
        /// Copies by walking a cursor over the source list and handing it to the cursor
        /// constructor.
        /// </summary>
        public NodeList(NodeList list) : this(list.Nodes()) {
        }
        public virtual INodeCursor Nodes() {
            return new NodeListCursor(this);
        }
        public virtual Node FirstNode() {
            return (Node) First;
        }
        public virtual Node LastNode() {
            return (Node) Last;
        }
        public virtual Node PopNode() {
            return (Node) Pop();
        }
        public virtual Node[] ToNodeArray() {
            // The target array is sized to Count, so the result holds exactly the stored nodes.
            return (Node[]) ToArray(new Node[Count]);
        }
        public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
            return new global::Enumerators.EnumeratorAdapter<Node>(GetNodeEnumerator());
        }
        internal class NodeListCursor : EdgeList.ListBaseCursor, INodeCursor {
            readonly NodeList enclosingInstance;
            public virtual Node Node {
                get {
                    return (Node) Current;
                }
            }
            /// <summary>
            /// Steps forward once; if that leaves no valid position, the cursor falls back to the
            /// last element.
            /// </summary>
            public virtual void  Reset() {
                Next();
                if (!Ok) ToLast();
            }
            /// <summary>
            /// Moves to the first element; if that is not a valid position, it also steps back
            /// once.
            /// </summary>
            public virtual void  Invalidate() {
                ToFirst();
                if (!Ok) Prev();
            }
            internal NodeListCursor(NodeList enclosingInstance) : base(enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }
        }
    }
}
