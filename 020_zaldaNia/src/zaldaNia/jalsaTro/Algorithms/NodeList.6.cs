using System.Collections.Generic;
using Iterators;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// This class represents a simple list of nodes.
	/// </summary>
	public class NodeList : DoublyLinkedList/*<Node>*/, IEnumerable<Node>
	{
		/// <summary>
		/// Constructs an empty list. 
		/// </summary>
		public NodeList()
		{
		}

		/// <summary>
		/// Constructs a new list with all nodes accessible through the specified cursor.
		/// </summary>
		public NodeList(INodeCursor c) 
			: base(c)
		{
		}

		/// <summary>
		/// Constructs a new list with all nodes accessible through the specified cursor for that the predicate is true.
		/// </summary>
		public NodeList(INodeCursor nc, IDataProvider predicate) 
			: base(nc, predicate)
		{
		}

		/// <summary>
		/// Constructs a new list with all nodes accessible through the specified iterator.
		/// </summary>
		public NodeList(Util.IIterator it) : base(it)
		{
		}

		/// <summary>
		/// Constructs a new list with all nodes contained in the specified array.
		/// </summary>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		/// Constructs a new list containing the specified node.
		/// </summary>
		public NodeList(Node v)
		{
			AddLast(v);
		}

		/// <summary>
		/// Constructs a new list with all nodes contained in the specified list.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes())
		{
		}

		///<summary>
		///Returns a cursor over the nodes in this list.
		///</summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		/// <summary>
		/// Returns the first node in this list.
		/// </summary>
		public virtual Node FirstNode()
		{
			return (Node) First;
		}

		/// <summary>
		/// Returns the last node in this list.
		/// </summary>
		public virtual Node LastNode()
		{
			return (Node) Last;
		}

		/// <summary>
		/// Removes the last node in the list and returns it as result. The rest
		/// of the list stays unchanged.
		/// </summary>
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}

		/// <summary>
		/// Returns an one-dimensional array containing all the nodes in this
		/// list.
		/// </summary>
		/// <returns>an one-dimensional array with a size of <see cref="DoublyLinkedList.Count"/>, containing all the nodes in this list, in the same order as they appear in this list.</returns>
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}

		/// <summary>
		/// Returns the enumerator over the nodes in this list. 
		/// </summary>
		public IEnumerator<Node> GetEnumerator()
		{
			return new EnumeratorWrapper<Node>(GetBaseEnumerator());
		}

		/// <summary>
		/// Node cursor. 
		/// </summary>
		internal class NodeCursor : ListCursorBase, INodeCursor
		{
			private readonly NodeList list;

			public virtual Node Node => (Node) Current;

			public virtual void MoveToFirst()
			{
				Next();
				if (!Ok)
				{
					Invalidate();
				}
			}

			public virtual void MoveToLast()
			{
				Restart();
				if (!Ok)
				{
					Release();
				}
			}

			internal NodeCursor(NodeList list) : base(list)
			{
				this.list = list;
			}
		}
	}
}
