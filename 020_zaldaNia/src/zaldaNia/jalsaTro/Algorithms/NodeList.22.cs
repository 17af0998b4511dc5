using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	///   <para>
	///     A convenience class to store lists of nodes.
	///   </para>
	/// </summary>
	/// <seealso cref="LinkedListBase" />
	public class NodeList : LinkedListBase, IEnumerable<Node>
	{
		public NodeList() 
		{
		}

		public NodeList(INodeCursor c) : base((NodeSource) c) 
		{
		}

		public NodeList(INodeCursor nc, DataProvider predicate) : base((NodeSource) nc, predicate) 
		{
		}

		/// <summary>
		///   Copy constructor that converts any given <see cref="SourceCollection" /> instance
		///   into a NodeList.
		///   <para>
		///     As a NodeList can only contain nodes, only those objects
		///     of <paramref name="it" /> are moved into the new
		///     NodeList that are a type of <see cref="Node" />.
		///     All other objects are silently discarded.
		///   </para>
		/// </summary>
		/// <param name="it">the list to convert</param>
		public NodeList(SourceCollection it) : base(it) 
		{
		}

		/// <summary>
		///   Creates a node list as a copy of the <paramref name="a" /> array.
		/// </summary>
		/// <param name="a">the array to copy</param>
		public NodeList(Node[] a) 
		{
			for (int i = 0; i < a.Length; ++i) 
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		///   Creates a node list containing the single node <paramref name="v" />.
		/// </summary>
		/// <param name="v">the node to add</param>
		public NodeList(Node v) 
		{
			AddLast(v);
		}

		/// <summary>
		///   Copy constructor.
		/// </summary>
		/// <param name="list">the list to copy nodes from.</param>
		public NodeList(NodeList list) : this(list.Nodes()) 
		{
		}

		/// <summary>
		///   Returns a cursor that iterates through all nodes of this list.
		/// </summary>
		/// <returns>a cursor that iterates through all nodes of this list</returns>
		public virtual INodeCursor Nodes() 
		{
			return new NodeCursor(this);
		}

		/// <summary>
		///   Returns the first node in this list.
		/// </summary>
		/// <returns>the first node in this list</returns>
		public virtual Node FirstNode() 
		{
			return (Node) First;
		}

		/// <summary>
		///   Returns the last node in this list.
		/// </summary>
		/// <returns>the last node in this list</returns>
		public virtual Node LastNode() 
		{
			return (Node) Last;
		}

		/// <summary>
		///   <para>
		///     Pops an element from the stack represented by this list.
		///   </para>
		/// </summary>
		/// <returns>the popped element of this list, which is also removed</returns>
		public virtual Node PopNode() 
		{
			return (Node) Pop();
		}

		/// <summary>
		///   Converts this list into an array.
		/// </summary>
		/// <returns>an array containing all nodes of this list</returns>
		public virtual Node[] ToNodeArray() 
		{
			return (Node[]) ToArray((Array) new Node[Count]);
		}

		public IEnumerator<Node> GetEnumerator()
		{
			return new Enumeration.EnumeratorAdapter<Node>(tsjhomlr());
		}

		internal class NodeCursor : LinkedListBase.LinkedListCursorBase, INodeCursor
		{
			private readonly NodeList list;

			public virtual Node Node
			{
				get
				{
					return (Node) Current;
				}
			}

			public virtual void MoveToNext()
			{
				Next();
				if (!Ok)
				{
					eeoifle();
				}
			}

			public virtual void MoveToPrevious()
			{
				hlat();
				if (!Ok)
				{
					ntdnlf();
				}
			}

			internal NodeCursor(NodeList list) : base(list)
			{
				this.list = list;
			}
		}
	}
}
