namespace zaldaNia.jalsaTro.Algorithms
{
	using System.Collections.Generic;
	using zaldaNia.jalsaTro.Util;
	/// <summary> Doubly linked list that can contain nodes.
	/// </summary>
	/// <seealso cref="Node" />
	public class NodeList:LinkedNodeListBase, System.Collections.Generic.IEnumerable<Node>{
		/// <summary>
		/// Initializes a new empty instance of the <see cref="NodeList">NodeList</see> class.
		/// </summary>
		public NodeList()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class that
		/// contains the subset of specified nodes provided by the given node cursor.
		/// </summary>
		/// <param name="c">The node cursor providing access to the nodes to insert.</param>
		public NodeList(INodeCursor c):base((onspkls) c)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class that
		/// contains the subset of specified nodes provided by the given node cursor which
		/// satisfy the given predicate.
		/// </summary>
		/// <remarks>
		/// <p>The constructor obtains all nodes from the given node cursor and checks whether
		/// the given predicate is true. Iff so, it will add the current node to the newly created
		/// instance.</p>
		/// </remarks>
		/// <param name="nc">A node cursor.</param>
		/// <param name="predicate">
		/// The predicate used to check whether a node should be contained by the newly created
		/// instance or not.
		/// </param>
		public NodeList(INodeCursor nc, NodePredicate predicate):base((onspkls) nc, predicate)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class that
		/// contains the subset of specified nodes provided by the given enumerator.
		/// </summary>
		/// <param name="it">The node enumerator providing access to the nodes to insert.</param>
		/// <seealso cref="Nodes()" />
		public NodeList(SequenceSource it):base(it)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class that
		/// contains the specified nodes.
		/// </summary>
		/// <param name="a">The nodes to insert in the list.</param>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				this.AddLast(a[i]);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class that
		/// contains only the specified node.
		/// </summary>
		/// <param name="v">The node to insert in the list.</param>
		public NodeList(Node v)
		{
			this.AddLast(v);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeList">NodeList</see> class from
		/// another one.
		/// </summary>
		/// <param name="list">The other NodeList to create this instance from.</param>
		public NodeList(NodeList list):this(list.Nodes())
		{
		}

		/// <summary> Used to iterate over all nodes of a node list.</summary>
		public virtual INodeCursor Nodes()
		{
			return new NodeCursor(this);
		}

		/// <summary> Returns the first node of this node list.</summary>
		/// <seealso cref="Node.Successor()" />
		public virtual Node FirstNode()
		{
			return (Node) First;
		}

		/// <summary> Returns the last node of this node list.</summary>
		/// <seealso cref="Node.Predecessor()" />
		public virtual Node LastNode()
		{
			return (Node) Last;
		}

		/// <summary> Removes the first node from this node list and returns it.</summary>
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}

		/// <summary> Converts this node list to an array of nodes.</summary>
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}

        public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
            return new @in.EnumeratorAdapter<Node>(cefnniai());
        }

		/*
		* Simple iterator class for node elements of this node list.
		*/
		internal class NodeCursor:LinkedNodeListBase.CursorBase, INodeCursor
		{
			private readonly NodeList list;
			/// <summary>
			/// Returns the node object corresponding to the current position of the cursor.
			/// </summary>
			/// <see cref="Ok" />
			public virtual Node Node
			{
				get
				{
					return (Node) Current;
				}
				
			}

			/// <summary>
			/// Moves the cursor to the next position.
			/// </summary>
			/// <seealso cref="Ok" />
			/// <seealso cref="RetreatNode()" />
			public virtual void AdvanceNode()
			{
				Next();
				if (!Ok)
					orbomod();
			}

			/// <summary>
			/// Moves the cursor to the predecessor of the current element.
			/// </summary>
			/// <seealso cref="Ok" />
			/// <seealso cref="AdvanceNode()" />
			public virtual void RetreatNode()
			{
				ftao();
				if (!Ok)
					bjfccj();
			}
			
			internal NodeCursor(NodeList A_0):base(A_0)
			{
				list = A_0;
			}
		}
	}
}
