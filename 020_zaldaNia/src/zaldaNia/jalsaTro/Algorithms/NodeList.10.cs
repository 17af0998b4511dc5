using System.Collections;
using System.Collections.Generic;

using i9;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
  public class NodeList : LinkedItemList , IEnumerable<Node>
  {
        public NodeList()
		{
		}

        public NodeList(INodeCursor c) : base((ItemSource)c)
        {
        }

        public NodeList(INodeCursor nc, ItemPredicate predicate) : base((ItemSource)nc, predicate)
        {
        }

        public NodeList(ItemCollection it) : base(it)
        {
        }

        public NodeList(Node[] a)
        {
            int i = 0;
            while (i < a.Length)
            {
                AddLast(a[i]);
                i++;
            }
        }

        public NodeList(Node v)
        {
            AddLast(v);
        }

        public NodeList(NodeList list)
            :
                this(list.Nodes())
        {
        }
	

		/// <summary>
		/// Returns a new cursor on the nodes of this list.
		/// </summary>
		/// <returns> A new cursor on this list. </returns>
		public virtual INodeCursor Nodes()
		{
			return new NodeEnumerator(this);
		}

        /// <summary>
	    /// Returns the first node on this list.
	    /// </summary>
	    /// <returns> The first node on this list. </returns>
        public virtual Node FirstNode()
        {
            return (Node)First;
        }

        /// <summary>
        /// Returns the last node on this list.
        /// </summary>
        /// <returns> The last node on this list. </returns>
        public virtual Node LastNode()
        {
            return (Node)Last;
        }

        /// <summary>
        /// Removes the first node from this list and returns it.
        /// </summary>
        /// <returns> The removed node. </returns>
        public virtual Node PopNode()
        {
            return (Node)Pop();
        }

        /// <summary>
        /// Returns all nodes in this node list in an array. A array of appropriate size is allocated for this purpose. All nodes in this list are
        /// copied into this array.
        /// </summary>
        /// <returns> The nodes of this list. </returns>
        public virtual Node[] ToNodeArray()
        {
            return (Node[])ToArray(new Node[Count]);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return new EnumeratorWrapper<Node>(this.Iterator());
        }
        #region LocalClass

        internal class NodeEnumerator : LinkedItemList.ItemCursorBase, INodeCursor
        {
            private readonly NodeList list;

            /// <summary>
            /// Returns the current node.
            /// </summary>
            /// <returns> The current node. </returns>
            public virtual Node Node
            {
                get { return (Node)this.Current; }
            }

            public virtual void MoveToNext()
            {
                Next();
                if (!Ok)
                {
                    FirstCursor();
                }
            }

            public virtual void MoveToPrevious()
            {
                Previous();
                if (!Ok)
                {
                    LastCursor();
                }
            }


            #region Constructors

            internal NodeEnumerator(NodeList a) : base(a)
            {
               list = a; 
            }

            #endregion
        }

        #endregion
    }
}
