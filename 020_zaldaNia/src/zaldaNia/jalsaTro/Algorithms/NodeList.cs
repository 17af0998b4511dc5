using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Specialized version of <see cref="T:zaldaNia.jalsaTro.Algorithms.DoublyLinkedList" /> that contains
	/// and operates on nodes.
	/// Instead of calling <see cref="M:zaldaNia.jalsaTro.Algorithms.NodeList.GetEnumerator" />, one can call
	/// <see cref="M:zaldaNia.jalsaTro.Algorithms.NodeList.Nodes" /> to get a type-safe cursor that contains
	/// only nodes.
	/// Note that the underlying list does not check that its contents has always the
	/// correct type.
	/// </summary>
	public class NodeList : DoublyLinkedList, IEnumerable<Node>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList() : base() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(INodeCursor c) : base(c)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(INodeCursor nc, IDataAccessor predicate) : base(nc, predicate)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(IIterator it) : base(it)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(Node v)
		{
			AddLast(v);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes())
		{ }

		/// <summary>
		/// Enumerates all nodes in this list.
		/// </summary>
		/// <returns>
		/// A node cursor that iterates over the nodes contained in this list.
		/// </returns>
		public virtual INodeCursor Nodes()
		{
			return new NodeEnumerator(this);
		}

		/// <summary>
		/// Retrieves the first node in this list.
		/// </summary>
		public virtual Node FirstNode() { return (Node)First; }
		/// <summary>
		/// Retrieves the last node in this list.
		/// </summary>
		public virtual Node LastNode() { return (Node)Last; }
		/// <summary>
		/// Retrieves and removes the first node in this list.
		/// </summary>
		public virtual Node PopNode() { return (Node)Pop(); }
		/// <summary>
		/// Retrieves an array that contains all nodes in this list in correct order.
		/// </summary>
		public virtual Node[] ToNodeArray() { return (Node[])base.ToArray(new Node[Count]);	}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> instance.
		/// </summary>
		public IEnumerator<Node> GetEnumerator()
		{
			return new CollectionHelper.EnumeratorAdapter<Node>(GetIterator());
		}

		/// <summary>
		/// Type-safe node cursor over a <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" />.
		/// </summary>
		internal class NodeEnumerator : DoublyLinkedList.CellCursor, INodeCursor
		{
			private readonly NodeList owner;

			/// <summary>
			/// Returns the current node.
			/// </summary>
			public virtual Node Node
			{
				get 
				{
					return (Node)Current;
				}
			}

			/// <summary>
			/// Moves the cursor to the next element, wrapping to the first one at the end.
			/// </summary>
			public virtual void NextCyclic()
			{
				Next();
				if(!Ok)
					Reset2();
			}

			/// <summary>
			/// Moves the cursor to the previous element, wrapping to the last one at the start.
			/// </summary>
			public virtual void PreviousCyclic()
			{	
				Previous2();
				if(!Ok)
					SeekToEnd();
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="NodeEnumerator"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			internal NodeEnumerator(NodeList owner) : base(owner)
			{
				this.owner = owner;
			}
		}
	}
}
