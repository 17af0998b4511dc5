/*
 * Keeps an ordered collection of Node items on top of skimn, giving typed wrappers that cast the
 * base's First, Last, Pop and ToArray results to Node. Lists are built empty, from an array, a
 * single node, a cursor or another list, and Nodes hands out a NodeCursor bound to this list.
 */
using i9;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;
#pragma warning disable 109
#pragma warning disable 1591
namespace zaldaNia.jalsaTro.Algorithms
{
    public class NodeList : skimn, IEnumerable<Node>
	{
		public NodeList()
		{
		}
		
		public NodeList(INodeCursor c) : base(c)
		{
		}
		
		public NodeList(INodeCursor nc, IDataGetter predicate) : base(nc, predicate)
		{
		}
		
		public NodeList(tressfaro it) : base(it)
		{
		}
		
		public NodeList(Node[] a)
		{
			// Appends in array order, so a[0] becomes the first node.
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
		/// Copies by walking the source list through a fresh cursor from its Nodes method.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes())
		{
		}
		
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
		
		public virtual Node[] ToNodeArray()
		{
			// The target array is sized to Count beforehand.
			return (Node[])ToArray(new Node[Count]);
		}
		
		public IEnumerator<Node> GetEnumerator()
		{
			return new IteratorAdapter<Node>(nsjhffqd());
		}

		internal class NodeCursor : ListEnumeratorBase, INodeCursor
		{
			private readonly NodeList owner;

			public virtual Node Node
			{
				get
				{
					return (Node)Current;
				}
			}
			
			public virtual void MoveToNext()
			{
				Next();
				// Once Next moves past the last element, Ok turns false and the cursor is
				// invalidated.
				if (!Ok)
				{
                    Invalidate();
				}
			}

			public virtual void MoveToPrevious()
			{
				Reset();
				if (!Ok)
				{
                    Remove();
				}
			}
			
			internal NodeCursor(NodeList list) : base(list)
			{
				owner = list;
			}
		}
	}
}
