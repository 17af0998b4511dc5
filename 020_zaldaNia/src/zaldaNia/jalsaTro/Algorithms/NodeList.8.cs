/*
 * Holds Node values in a list inherited from nasis and adds Node-typed accessors, a cursor type
 * and a generic enumerator. Constructors either pass a source to the base constructor or append
 * elements one by one with AddLast, keeping the input order.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
    public class NodeList : nasis, System.Collections.Generic.IEnumerable<Node>
    {
        public NodeList() { }
        public NodeList(spsanaheeok c) : base(c) { }
        public NodeList(spsanaheeok nc, IDataProvider predicate) : base(nc, predicate) { }
        public NodeList(zaldaNia.jalsaTro.Util.IObjectIterator it) : base(it) { }
        /// <summary>
        /// Appends a[0] first, so the list keeps the array's order; an empty array gives an empty
        /// list.
        /// </summary>
        public NodeList(Node[] a) {
            for(int i=0; i<a.Length; ++i) AddLast(a[i]);
        }
        public NodeList(Node v) {
            AddLast(v);
        }
        /// <summary>
        /// Copies the other list by passing its own cursor to the base constructor.
        /// </summary>
        public NodeList(NodeList list) : this(list.Nodes()) { }
        public virtual spsanaheeok Nodes() { return new NodeCursor(this); }
        internal class NodeCursor : nasis.LinkedListCursor, spsanaheeok
        {
            readonly NodeList list;
            public virtual Node Node { get { return (Node)Current; } }
            public virtual void PrevNode() { Next(); if(!Ok) ToFirst(); }
            public virtual void ToLastNode() { Prev(); if(!Ok) jekdas(); }
            internal NodeCursor(NodeList A_0) : base(A_0) { list = A_0; }
        }
        /**
            Casts first element as a node.
        */
        public virtual Node FirstNode() {
            return (Node)First;
        }
        /**
            Casts last element as a node.
        */
        public virtual Node LastNode() {
            return (Node)Last;
        }
        public virtual Node PopNode() {
            return (Node)Pop();
        }
        public virtual Node[] ToNodeArray() {
            // The target array is sized from Count before the copy, so an empty list yields a
            // zero-length array.
            return (Node[])ToArray(new Node[Count]);
        }
        public System.Collections.Generic.IEnumerator<Node> GetEnumerator()
        {
            // Wraps the cursor from qgsqtltb so that foreach gets each element typed as Node.
            return new i9.CursorEnumerator<Node>(qgsqtltb());
        }
    }
}
