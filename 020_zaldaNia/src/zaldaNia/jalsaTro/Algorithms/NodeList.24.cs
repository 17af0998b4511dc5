namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A list of nodes.
	/// </summary>
	/// <seealso cref="Node"/>
	public class NodeList : tacra, System.Collections.Generic.IEnumerable<Node>
	{
		/// <summary>
		/// Create a new instance containing no nodes.
		/// </summary>
		public NodeList()
			: base()
		{
		}

		/// <summary>
		/// Create a new instance containing the same nodes as in the passed collection.
		/// </summary>
		public NodeList(INodeCursor c)
			: base((NodeCollection) c)
		{
		}

		/// <summary>
		/// Create a new instance containing the nodes in the passed collection
		/// that satisfy the specified predicate.
		/// </summary>
		public NodeList(INodeCursor nc, NodePredicate predicate)
			: base((NodeCollection) nc, predicate)
		{
		}

		/// <summary>
		/// Create a new instance containing the nodes provided by <paramref name="it"/>.
		/// </summary>
		/// <param name="it">the source of the nodes of the new instance.</param>
		public NodeList(zaldaNia.jalsaTro.Util.hdrasicjt it)
			: base(it)
		{
		}

		/// <summary>
		/// Create a new instance containing the nodes in the passed array.
		/// </summary>
		/// <seealso cref="Nodes()"/>
		/// <seealso cref="NodeList()"/>
		public NodeList(Node[] a)
			: base()
		{
			for (int i = 0; i < a.Length; ++i)
			{
				AddLast(a[i]);
			}
		}

		/// <summary>
		/// Create a new instance containing <paramref name="v"/>.
		/// </summary>
		/// <param name="v">a node</param>
		public NodeList(Node v)
			: base()
		{
			AddLast(v);
		}

		/// <summary>
		/// Create a new instance containing the same nodes as the given one.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes())
		{
		}

		/// <summary>
		/// Returns the nodes of the list.
		/// </summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		/// <summary>
		/// Returns the first node of the list.
		/// </summary>
		public virtual Node FirstNode()
		{
			return (Node) First;
		}

		/// <summary>
		/// Returns the last node of the list.
		/// </summary>
		public virtual Node LastNode()
		{
			return (Node) Last;
		}

		/// <summary>
		/// Removes the first node of the list and returns it.
		/// </summary>
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}

		/// <summary>
		/// Returns an array containing all of the nodes in this
		/// list in proper sequence (from first to last node).
		/// </summary>
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that can enumerate the elements of this list.
		/// </summary>
		public System.Collections.Generic.IEnumerator<Node> GetEnumerator()
		{
			return new GenericEnumerator<Node>(this.ctgkmdrd());
		}

		#endregion

		#region Inner cursor class

		internal class NodeCursor : tacra.CursorBase, INodeCursor
		{
			private readonly NodeList list;

			internal NodeCursor(NodeList A_0) : base(A_0)
			{
				list = A_0;
			}

			#region INodeCursor Members

			/// <seealso cref="Node"/>
			public virtual Node Node
			{
				get
				{
					return (Node) Current;
				}
			}

			public virtual void MoveNext()
			{
				Next();
				if (!Ok)
				{
					sqoqsaf();
				}
			}

			public virtual void MovePrevious()
			{
				jbrs();
				if (!Ok)
				{
					mqkkdg();
				}
			}

			#endregion
		}

		#endregion
	}
}
