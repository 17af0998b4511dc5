/*
 * Holds an ordered list of Node values on top of BasicSList and exposes them through Node-typed
 * access. The constructors fill the list from a cursor, a cursor plus a DataProviderBase, an
 * array, a single node or another list. The accessors cast the base list's elements to Node.
 * NodeListCursor walks the list for INodeCursor callers and for the IEnumerable adapter.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
    using System.Collections;
    using System.Collections.Generic;
    using zaldaNia.jalsaTro.Util;

    public class BasicNodeList : BasicSList, IEnumerable<Node>
    {
        public BasicNodeList()
        {
        }

        public BasicNodeList(INodeCursor c)
            : base(c)
        {
        }

        public BasicNodeList(INodeCursor nc, DataProviderBase predicate)
            : base(nc, predicate)
        {
        }

        public BasicNodeList(ICursor it)
            : base(it)
        {
        }

        public BasicNodeList(Node[] a)
        {
            // Appends in index order, so the list keeps the array's order; an empty array gives an
            // empty list.
            for (int i = 0; i < a.Length; ++i)
                this.AddLast(a[i]);
        }

        public BasicNodeList(Node v)
        {
            this.AddLast(v);
        }

        /// <summary>
        /// Copies by handing a cursor over the source list to the cursor constructor, so the source
        /// is left unchanged.
        /// </summary>
        public BasicNodeList(BasicNodeList list)
            : this(list.Nodes())
        {
        }

        //*******************************************
        //*          Operations                     *
        //*******************************************


        public virtual INodeCursor Nodes()
        {
            return new NodeListCursor(this);
        }

        public virtual Node FirstNode()
        {
            // The cast throws InvalidCastException if the base list holds a non-Node element.
            return (Node)this.First;
        }
        public virtual Node LastNode()
        {
            return (Node)this.Last;
        }

        public virtual Node Pop()
        {
            return (Node)base.Pop();
        }

        public virtual Node[] ToNodeArray()
        {
            // Passes an array sized to Count so the base ToArray fills a Node[] that can be cast
            // back.
            return (Node[])base.ToArray(new Node[this.Count]);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return new EnumeratorAdapter<Node>(GetCursor());
        }

        //*******************************************
        //*          N e s t e d   C l a s s e s    *
        //*******************************************


        /// Cursor class to enumerate the nodes of a BasicNodeList.
        internal class NodeListCursor : BasicSList.LinkedListCursorBase, INodeCursor
        {
            private readonly BasicNodeList list;

            internal NodeListCursor(BasicNodeList list) : base(list)
            {
                this.list = list;
            }

            public virtual Node Node
            {
                get { return (Node)Current; }
            }

            /// Move the cursor to the next item. 
            public virtual void MoveNext()
            {
                // If Next leaves the cursor not Ok, SmartNext gets a second try at moving.
                Next();
                if (!this.Ok)
                    SmartNext();
            }

            public virtual void MovePrevious()
            {
                // Mirrors MoveNext: SmartPrev runs only when Prev leaves the cursor not Ok.
                Prev();
                if (!this.Ok)
                    SmartPrev();
            }
        }
    }
}
