using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A singly linked list which holds entities of type <code>Node</code>.
	/// </summary>
	public class NodeList :
          SinglyLinkedListView, IEnumerable<Node>
	{
		/// <summary>
		/// Initialize this instance as an empty <code>List</code>.
		/// </summary>
		public NodeList()
		{
		}

		/// <summary>
		/// Initialize this instance with the nodes of the given cursor.
		/// </summary>
		public NodeList(INodeCursor nc) : base(nc)
		{
		}

		public NodeList(INodeCursor nc, IDataProvider predicate)
                    : base(nc, predicate)
		{
		}

		public NodeList(IIterator it) : base(it)
		{
		}

		/// <summary>
		/// Initialize this instance as a copy of the given nodes array.
		/// </summary>
		public NodeList(Node[] a) : base()
		{
			for (var i = 0; i < a.Length; i++)
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		/// Initializes this instance with the node specified.
		/// </summary>
		public NodeList(Node v)
                    : base()
		{
			AddLast(v);
		}

		/// <summary>
		/// Initialize this instance as a copy of the given
		/// <code>NodeList</code>.
		/// </summary>
		/// <remarks>
		/// Both <code>NodeList</code>s will refer to the same
		/// node elements.
		/// </remarks>
		public NodeList(NodeList list)
                    : this(list.Nodes())
		{
		}

		/// <summary>
		/// Returns a cursor over the nodes of this list.
		/// </summary>
    public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		public virtual Node FirstNode()
		{
			return (Node) First;
		}

		public virtual Node LastNode()
		{
			return (Node) Last;
		}

		/// <summary>
		/// Removes and returns the first <code>Node</code> from this
		/// <code>NodeList</code>.
		/// </summary>
		/// <returns>
		/// The first <code>Node</code> in this <code>NodeList</code>.
		/// </returns>
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}

		/// <summary>
		/// Returns all nodes of this <code>NodeList</code> as an array.
		/// </summary>
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}

		public IEnumerator<Node> GetEnumerator()
		{
			return new Enumerator<Node>(Objects());
		}

		internal class NodeCursor : SinglyLinkedListView.ListCursor, INodeCursor
		{
			private readonly NodeList list;

			public virtual Node Node
			{
				get { return (Node) Current; }
			}

			public virtual void MoveToPrevious()
			{
				Restart();
				if (!Ok)
				{
					Dispose();
				}
			}

			public virtual void MoveToLast()
			{
				Restart();
				if (!Ok)
				{
					Dispose();
				}
			}

			internal NodeCursor(NodeList list) : base(list)
			{
				this.list = list;
			}
		}
	}
}
