namespace zaldaNia.jalsaTro.Algorithms
{
	using System.Collections;
	using System.Collections.Generic;
	
	///<summary> Special list implementation providing array methods for nodes.</summary>
	///<seealso cref="Node">           </seealso>
	public class NodeList : LinkedListBase, System.Collections.Generic.IEnumerable<Node>
	{
		public NodeList()
		{}
		
		///<param name="c">node cursor</param>
		public NodeList(INodeCursor c) : base((NodeSequence) c)
		{}
		
		public NodeList(INodeCursor nc, DataProviderBase predicate) : base((NodeSequence) nc, predicate)
		{}
		
		///<param name="it">the iterator</param>
		public NodeList(zaldaNia.jalsaTro.Util.ListSource it) : base(it)
		{}
		
		///<param name="a">array with references to nodes; <c>null</c> not permitted</param>
		public NodeList(Node[] a)
		{
			for (int i = 0; i < a.Length; i++)
				AddLast(a[i]);
		}

		///<param name="v">first (and only) node; <c>null</c> not permitted</param>
		public NodeList(Node v)
		{
			AddLast(v);
		}
		
		///<param name="list">the list to be copied</param>
		public NodeList(NodeList list) : this(list.Nodes())
		{}
		
		///<seealso cref="NodeList.NodeCursor"></seealso>
		public virtual INodeCursor Nodes()
		{
			return new NodeList.NodeCursor(this);
		}
		
		public virtual Node FirstNode()
		{
			return (Node) First;
		}
		
		public virtual Node LastNode()
		{
			return (Node) Last;
		}
		
		public virtual Node PopNode()
		{
			return (Node) Pop();
		}
		
		public virtual Node[] ToNodeArray()
		{
			return (Node[]) ToArray(new Node[Count]);
		}
		
		internal class NodeCursor : LinkedListBase.LinkedListCursorBase, INodeCursor
		{
			public virtual Node Node
			{
				get
				{
					return (Node) Current;
				}
				
			}

			public virtual void AdvanceToNext()
			{
				Next();
				if (!Ok)
					ToFirst();
			}
			
			public virtual void MoveToPrevious()
			{
				Prev();
				if (!Ok)
					ToLast();
			}
			
			internal NodeCursor(NodeList list):base(list)
			{
				owner = list;
			}
			private readonly NodeList owner;
		}
		
		/// <summary> Return an <see cref="System.Collections.Generic.IEnumerator{T}"/> over the items of this collection. </summary>
		public IEnumerator<Node> GetEnumerator()
		{
			return new @in.EnumeratorAdapter<Node>(GetItemEnumerator());
		}
	}
}
