using System.Collections.Generic;
using System.Collections;
using IEnumerableYNode = System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.Algorithms.Node>;

namespace zaldaNia.jalsaTro.Algorithms
{
	public class NodeList
		: SequenceBase
		, IEnumerableYNode
	{

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList() { }

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(INodeCursor c)
			: base(c) { }

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(INodeCursor nc, DataAccessor predicate)
			: base(nc, predicate) { }

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(zaldaNia.jalsaTro.Util.SequenceSource it) : base(it) { }

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
				AddLast(a[i]);
		}

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(Node v)
		{
			AddLast(v);
		}

		///<summary>
		/// Constructs a new instance of NodeList.
		/// </summary>
		public NodeList(NodeList list)
			: this(list.Nodes())
		{ }

		///<summary>
		/// Converts this NodeList into a node cursor and returns it.
		///</summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		///<summary>
		/// Returns the first node of this node list or null if this list
		/// is empty.
		///</summary>
		public virtual Node FirstNode()
		{
			return (Node)First;
		}

		///<summary>
		/// Returns the last node of this node list or null if this list
		/// is empty.
		///</summary>
		public virtual Node LastNode()
		{
			return (Node)Last;
		}

		///<summary>
		/// Removes the first node from the NodeList and returns it.
		///</summary>
		public virtual Node PopNode()
		{
			return (Node)Pop();
		}

		/// <returns> NodeArray the Nodes of this list.
		///</returns>
		public virtual Node[] ToNodeArray()
		{
			return (Node[])ToArray(new Node[Count]);
		}

		#region IEnumerable Members

		public IEnumerator<Node> GetEnumerator()
		{
			return new @in.EnumeratorAdapter<Node>(GetItemEnumerator());
		}

		#endregion


		internal class NodeCursor : SequenceBase.ArrayCursor, INodeCursor
		{

			private readonly NodeList list;

			virtual public Node Node { get { return (Node)Current; } }

			/// <summary>
			/// Moves the cursor to the next node, wrapping around to the first node.
			/// </summary>
			public virtual void AdvanceNode()
			{
				Next();
				if (!Ok)
					ToFirst();
			}

			/// <summary>
			/// Moves the cursor to the previous node, wrapping around to the last node.
			/// </summary>
			public virtual void StepBackNode()
			{
				Prev();
				if (!Ok)
					ToLast();
			}

			internal NodeCursor(NodeList A_1)
				: base(A_1)
			{
				list = A_1;
			}

		}

	}
}
