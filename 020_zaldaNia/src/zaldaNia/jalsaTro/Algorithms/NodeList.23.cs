using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A list of nodes.</summary>
	/// <seealso cref="Node"/>
	public class NodeList : LinkedList, IEnumerable < Node >
	{
		public NodeList()
		{
		}

		/// <summary>
		/// Creates a list that contains the nodes of the given cursor.
		/// </summary>
		/// <param name="c">the cursor whose nodes serve as elements</param>
		public NodeList(INodeCursor c) : base((ListCursor)c)
		{
		}

		/// <summary>
		/// Creates a list that contains the nodes of the given cursor that are
		/// accepted by the given predicate.
		/// </summary>
		/// <param name="nc">the cursor whose nodes serve as elements</param>
		/// <param name="predicate">predicate used to select the elements of the list</param>
		public NodeList(INodeCursor nc, Predicate predicate)
			: base((ListCursor)nc, predicate)
		{
		}

		public NodeList(Iterator it) : base(it)
		{
		}

		/// <summary>
		/// Creates a list, that contains all nodes in the specified array.</summary>
		/// <param name="a">the array filled with nodes that serve as elements</param>
		public NodeList(Node[] a)
		{
			int i = 0;
			while (i < a.Length)
			{
				AddLast(a[i]);
				++i;
			}
		}

		/// <summary>
		/// Creates a list, that contains singleton node v.</summary>
		/// <param name="v">the node that will serve as element</param>
		public NodeList(Node v)
		{
			AddLast(v);
		}

		public NodeList(NodeList list) : this(list.Nodes())
		{
		}

		/// <summary>
		/// Gets a cursor over the nodes of this list.</summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		public virtual Node FirstNode()
		{
			return (Node)First;
		}

		public virtual Node LastNode()
		{
			return (Node)Last;
		}

		public virtual Node PopNode()
		{
			return (Node)Pop();
		}

		/// <summary>
		/// Converts this list of nodes into an array.</summary>
		/// <returns>the nodes in this list as an array</returns>
		public virtual Node[] ToNodeArray()
		{
			return (Node[])ToArray(new Node[Count]);
		}

		/// <summary>
		/// Gets a type-safe enumerator of the nodes in this list.</summary>
		public new IEnumerator < Node > GetEnumerator()
		{
			return new @in.EnumeratorAdapter < Node > (Enumerator());
		}

		internal class NodeCursor : LinkedList.CursorBase, INodeCursor
		{
			private readonly NodeList owner;

			/// <summary>
			/// Gets the current node in the iteration.</summary>
			public virtual Node Node
			{
				get
				{
					return (Node)Current;
				}
			}

			public virtual void AdvanceNode()
			{
				Next();
				if (!Ok)
				{
					ThrowNoSuchElementException();
				}
			}

			public virtual void RetreatNode()
			{
				CursorPrevious();
				if (!Ok)
				{
					CursorSeekPrevious();
				}
			}

			internal NodeCursor(NodeList list) : base(list)
			{
				owner = list;
			}
		}
	}
}
