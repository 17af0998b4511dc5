/*
 * Keeps Node values in a linked list built on LinkedListBase, filled from a cursor (optionally
 * with a DataProvider), a sequence, an array, one node or another list. The typed accessors cast
 * base results to Node. NodeEnumerator gives the list out as an INodeCursor that resets itself
 * when stepped past either end.
 */
namespace zaldaNia.jalsaTro.Algorithms {
    using System.Collections.Generic;
    using NodeSequence = zaldaNia.jalsaTro.Util.NodeSequence;
    
    
    public class NodeList : LinkedListBase, IEnumerable<Node> {
        public NodeList() {
        }
        
        public NodeList(INodeCursor c) : 
                base((NodeSource)c) {
        }
        
        public NodeList(INodeCursor nc, DataProvider predicate) : 
                base((NodeSource)nc, predicate) {
        }
        
        public NodeList(NodeSequence it) : 
                base(it) {
        }
        
        public NodeList(Node[] a) {
            // Appends in array order, so the list keeps the array's order; a null array throws on
            // Length.
            for (int i = 0; i < a.Length; i++) {
                AddLast(a[i]);
            }
        }
        
        public NodeList(Node v) {
            AddLast(v);
        }
        
        /// <summary>
        /// Copies by walking the source list's own cursor through the INodeCursor constructor, so
        /// the new list gets the same nodes in the same order.
        /// </summary>
        public NodeList(NodeList list) : 
                this(list.Nodes()) {
        }
        
        public virtual INodeCursor Nodes() {
            return new NodeEnumerator(this);
        }
        
        public virtual Node FirstNode() {
            return (Node)First;
        }
        
        public virtual Node LastNode() {
            return (Node)Last;
        }
        
        public virtual Node PopNode() {
            return (Node)Pop();
        }
        
        /// <summary>
        /// Hands ToArray a Node[] of exactly Count slots.
        /// </summary>
        public virtual Node[] ToNodeArray() {
            return (Node[])ToArray(new Node[Count]);
        }
        
        public IEnumerator<Node> GetEnumerator() {
            return new EnumeratorWrapper<Node>(Enumerator());
        }
        
        internal class NodeEnumerator : LinkedListBase.LinkedEnumeratorBase, INodeCursor {
            
            private readonly NodeList list;
            
            public virtual Node Node {
                get {
                    return (Node)Current;
                }
            }
            
            /// <summary>
            /// Once the cursor runs off the end, it is reset without invalidation, unlike
            /// RetreatNode, which calls plain Reset.
            /// </summary>
            public virtual void AdvanceNode() {
                Next();
                if (!Ok) {
                    ResetNoInvalidate();
                }
            }
            
            public virtual void RetreatNode() {
                Prev();
                if (!Ok) {
                    Reset();
                }
            }
            
            internal NodeEnumerator(NodeList A_1) : 
                    base(A_1) {
                list = A_1;
            }
        }
    }
}
