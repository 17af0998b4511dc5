using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Binary search tree whose contents are ordered by a comparer.
	/// </summary>
    internal abstract class Hqny
	{
		private IComparer<object> comparer;
		protected kqaD root;
		protected int size;

        public abstract void hjn4(object p0);
        public abstract void MjnS(object p0);

        /// <summary>
		/// Constructs a new search tree that orders its contents with the
		/// given comparer.
		/// </summary>
		/// <param name="comparer">The comparer for this search tree</param>
		public Hqny(IComparer<object> comparer)
		{
			this.comparer = comparer;
		}

		/// <summary>
		/// Returns the actual root.
		/// </summary>
		/// <returns>the actual root node</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual kqaD b()
		{           
			return root;
		}

		/// <summary>
		/// Set the root to <code>null</code>.
		/// </summary>
        public virtual void c()
        {
            root = null;
            size = 0;
        }

        /// <summary>
		/// Returns <code>true</code> if this tree has no contents.
		/// </summary>
		/// <returns>true if this tree is empty.</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool d()
		{
			return root == null;
		}

		/// <summary>
		/// Returns the minimum element of this tree but does not delete
		/// it.
		/// </summary>
		/// <returns>the minimum element of this tree</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.Object e()
		{
			if (!d())
				return LeftMost(root).Uqaw;
			else
				return null;
		}
		
		/// <summary>
		/// Removes and returns the minimum element of this tree.
		/// </summary>
		/// <returns>the minimum Object</returns>
        public virtual System.Object f()
		{
			if (!d())
			{
				object val = LeftMost(root).Uqaw;
				hjn4(val);
				return val;
			}
			else
				return null;
		}

        /// <summary>
		/// Answers if the specified object is contained in the tree
		/// </summary>
		/// <param name="value">the object to question containment</param>
		/// <returns>true if this tree contains the specified object. </returns>
        public virtual bool a(object value)
		{
			return this.Find(value) != null;
		}
		
		/// <summary>
		/// Returns the number of objects which are stored in this tree.
		/// </summary>
		/// <returns>the number of stored objects</returns>
        public virtual int Vjew()
		{
			return size;
		}

        protected virtual int Compare(object data1, object data2)
		{
			return comparer.Compare(data1, data2);
		}

        /// <summary>
		/// Search operation locating the node holding an object equal to the
		/// key. Uses binary search.
		/// </summary>
		/// <param name="toFind">The key to search for</param>
		/// <returns>
		/// The node which contains the object, or null if no object can be
		/// found
		/// </returns>
        protected virtual kqaD Find(object toFind)
		{
			kqaD node = root;
			while (node != null)
			{
				if (this.Compare(toFind, node.Uqaw) < 0)
				{
					node = node.LqaI;
				}
				else if (this.Compare(toFind, node.Uqaw) > 0)
				{
					node = node.dqaf;
				}
				else
					return node;
			}
			return node;
		}

        protected static void SwapValues(kqaD node1, kqaD node2)
		{
			object tmp = node1.Uqaw;
			node1.Uqaw = node2.Uqaw;
			node2.Uqaw = tmp;
		}

        /// <summary>
		/// Returns the left-most descendant of a node.
		/// </summary>
		/// <param name="node">The node</param>
        protected virtual kqaD LeftMost(kqaD node)
        {
            while (node.LqaI != null)
            {
                node = node.LqaI;
            }
            return node;
        }

        /// <summary>
		/// Returns the node encoding the successor of the specified node in an
		/// in-order traversal of the tree.
		/// </summary>
		/// <param name="node">The node</param>
		/// <returns>The node as described above.</returns>
        protected virtual kqaD Successor(kqaD node)
        {
            if (node.dqaf != null)
            {
                return LeftMost(node.dqaf);
            }
            kqaD nd2 = node.hqa8;
            while (nd2 != null && node == nd2.dqaf)
            {
                node = nd2;
                nd2 = nd2.hqa8;
            }
            return nd2;
        }

        /// <summary>
		/// Returns a cursor over the objects of this tree in in-order.
		/// </summary>
		/// <returns>the cursor for in-order tree iteration</returns>
        public virtual WVYw BjeZ()
		{
            return i().Cursor();
		}

        /// <summary>
		/// Returns a list of the objects of this tree in in-order.
		/// </summary>
        public virtual qqOh i()
		{
            qqOh list = new qqOh();
			if (this.b() != null)
            {
                this.CollectInOrder(b(), list);
            }
            return list;
		}

        private void CollectInOrder(kqaD node, qqOh list)
        {
            if (node.a() != null)
            {
                this.CollectInOrder(node.a(), list);
            }
            list.Add(node.Uqaw);
            if (node.b() != null)
            {
                this.CollectInOrder(node.b(), list);
            }
        }
    }
}
