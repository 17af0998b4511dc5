using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A cell list specialized on nodes.
	///
	/// </summary>
	public class NodeList : LinkedListBase, IEnumerable<Node>
	{
		/// <summary>
		/// Creates an empty NodeList.
		/// 
		/// </summary>
		public NodeList() : base()
		{
		}

		/// <summary>
		/// Creates a NodeList with the provided nodes.
		/// 
		/// </summary>
		/// <param name="c">A cursor over nodes.
		/// </param>
		public NodeList(INodeCursor c) : base((CellCursor)c)
		{
		}

		/// <summary>
		/// Creates a NodeList with the provided nodes.
		/// 
		/// </summary>
		/// <param name="nc">A cursor over nodes.
		/// </param>
		/// <param name="predicate">A NodePredicate that the nodes of the resulting list
		/// will have to satisfy.
		/// </param>
		public NodeList(INodeCursor nc, Searching.NodePredicate predicate) : base((CellCursor)nc, predicate)
		{
		}

		/// <summary>
		/// Creates a NodeList with the nodes provided by the given iterator.
		/// 
		/// </summary>
		public NodeList(IForwardIterator it) : base(it)
		{
		}

		/// <summary>
		/// Creates a NodeList that contains the given nodes in the same order.
		/// 
		/// </summary>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		/// Creates a NodeList that contains the given node.
		/// 
		/// </summary>
		public NodeList(Node v)
		{
			AddLast(v);
		}

		/// <summary>
		/// Clones the given NodeList.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes())
		{
		}

		/// <summary>
		/// Returns a <see cref="INodeCursor" /> over all nodes in this list.
		/// </summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeEnumerator(this);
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
		/// Removes and returns the first node from this list.
		/// </summary>
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}

		/// <summary>
		/// Returns an array containing all of the nodes in this list in proper sequence.
		/// </summary>
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}

		public IEnumerator<Node> GetEnumerator()
		{
			return new EnumeratorWrapper<Node>(Cursor());
		}

		internal class NodeEnumerator : LinkedListBase.ListCursorBase, INodeCursor
		{
			private readonly NodeList owner;

			public virtual Node Node
			{
				get
				{
					return (Node) Current;
				}
			}

			public virtual void StepNext()
			{
				Next();
				if (!Ok)
					ToFirst();
			}

			public virtual void StepPrevious()
			{
				Prev();
				if (!Ok)
					ToLast();
			}

			internal NodeEnumerator(NodeList list) : base(list)
			{
				owner = list;
			}
		}
	}
}
