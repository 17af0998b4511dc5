/*
 * Holds Node items in a roees-based list and adds constructors from arrays, single nodes, cursors
 * and other node lists, plus accessors that cast stored elements to Node. Nodes() returns a
 * NodeCursor bound to this list, and the copy constructor reads its source through that cursor.
 */
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	public class NodeList : roees, IEnumerable<Node>
	{
		public NodeList()
		{
		}

		public NodeList(INodeCursor c)
			: base(c)
		{
		}

		public NodeList(INodeCursor nc, DataSource predicate)
			: base(nc, predicate)
		{
		}

		public NodeList(pgrfalsff it)
			: base(it)
		{
		}

		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				AddLast(a[i]);
			}
		}

		public NodeList(Node v)
		{
			AddLast(v);
		}

		/// <summary>
		/// The copy walks the source's Nodes() cursor, so a subclass that overrides Nodes decides
		/// which nodes are copied.
		/// </summary>
		public NodeList(NodeList list)
			: this(list.Nodes())
		{
		}

		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		public virtual Node FirstNode()
		{
			// The cast throws InvalidCastException if the stored element is not a Node.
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

		public virtual Node[] ToNodeArray()
		{
			// The destination array is sized to Count and typed Node[], so the cast back to Node[]
			// succeeds.
			return (Node[])ToArray(new Node[Count]);
		}

		public IEnumerator<Node> GetEnumerator()
		{
			return new EnumeratorAdapter<Node>(fnlmqlpn());
		}

		internal class NodeCursor : ObjectCursor, INodeCursor
		{
			private readonly NodeList owner;

			public virtual Node Node
			{
				get
				{
					return (Node)Current;
				}
			}

			public virtual void MoveNextNode()
			{
				Next();
				if (!Ok)
				{
					bjibgrh();
				}
			}

			public virtual void MovePreviousNode()
			{
				iacr();
				if (!Ok)
				{
					grpqnh();
				}
			}

			internal NodeCursor(NodeList list)
				: base(list)
			{
				owner = list;
			}
		}
	}
}
