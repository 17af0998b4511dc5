using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms {
    /// <summary>
    /// A linear list of <see cref="Node">nodes</see> suitable for repeated iteration.
    /// </summary>
    /// <seealso cref="NodeCursor"/>
    /// <seealso cref="Node"/>
    public class NodeList : NodeCollection, IEnumerable<Node> {
        /// <summary>
        /// Creates a new empty <see cref="NodeList"/>.
        /// </summary>
        public NodeList() { }

        /// <summary>
        /// Creates a new Node list from a Node cursor.
        /// </summary>
        /// <param name="nc">Node cursor.</param>
        public NodeList(NodeCursor nc) : base(nc) { }

        /// <summary>
        /// Creates a new Node list from a Node
        /// cursor and a predicate.
        /// </summary>
        /// <param name="nc">Node cursor.</param>
        /// <param name="predicate">The predicate.</param>
        public NodeList(NodeCursor nc, DataProviderBase predicate) : base(nc, predicate) { }

        /// <summary>
        /// Creates a new Node list from an iterator.
        /// </summary>
        /// <param name="it">An iterator.</param>
        public NodeList(IIterator it) : base(it) { }

        /// <summary>
        /// Creates a list from an array of nodes.
        /// </summary>
        /// <param name="a">An array of Nodes.</param>
        public NodeList(Node[] a) {
            for (int i = 0; i < a.Length; i++) {
                AddLast(a[i]);
            }
        }

        /// <summary>
        /// Creates a list from a single node.
        /// </summary>
        /// <param name="v">The node.</param>
        public NodeList(Node v) {
            AddLast(v);
        }

        /// <summary>
        /// Creates a list from a different node list.
        /// </summary>
        /// <param name="list">Original Node list.</param>
        public NodeList(NodeList list) : this(list.Nodes()) { }

        /// <summary>
        /// Obtains a cursor to iterate over the Nodes in this list.
        /// </summary>
        /// <returns>Cursor to iterate over the nodes.</returns>
        public virtual NodeCursor Nodes() {
            return new NodeEnumerator(this);
        }

        /// <summary>
        /// Returns the first Node in the list.
        /// </summary>
        public virtual Node FirstNode() {
            return (Node) First;
        }

        /// <summary>
        /// Returns the last Node in the list.
        /// </summary>
        public virtual Node LastNode() {
            return (Node) Last;
        }

        /// <summary>
        /// Removes the first Node from the list, and returns it.
        /// </summary>
        public virtual Node PopNode() {
            return (Node) Pop();
        }

        /// <summary>
        /// Obtains the array of nodes in this list.
        /// </summary>
        /// <returns>An array of this lists nodes.</returns>
        public virtual Node[] ToNodeArray() {
            return (Node[]) ToArray(new Node[Count]);
        }

        #region IEnumerable Members

        public IEnumerator<Node> GetEnumerator() {
            return new IteratorEnumerator<Node>(Iterator());
        }

        #endregion
        
        internal class NodeEnumerator : _Impl, NodeCursor {
            private readonly NodeList nodeList;

            public virtual Node Node {
                get { return (Node) Current; }
            }

            public virtual void MoveNextNode() {
                Next();
                if (!Ok) {
                    ThrowNextEOC();
                }
            }

            public virtual void MovePreviousNode() {
                Prev();
                if (!Ok) {
                    ThrowPrevEOC();
                }
            }

            internal NodeEnumerator(NodeList nodeList) : base(nodeList) {
                this.nodeList = nodeList;
            }
        }
    }
}
