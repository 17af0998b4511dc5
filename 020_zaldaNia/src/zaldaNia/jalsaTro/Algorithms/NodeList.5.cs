namespace zaldaNia.jalsaTro.Algorithms
{
using System.Collections;
using System.Collections.Generic;
using NI = zaldaNia.jalsaTro.Util.IIterator;

/// <summary>
/// This class encapsulates an ordered sequence of nodes.
/// It is implemented as a linked list; new nodes are added before a
/// specified node, by default the last node of the list.
/// </summary>
public class NodeList: ObjectList, IEnumerable<Node>
{
	/// <summary>
	/// Creates a new NodeList. 
	/// </summary>
	public NodeList()
	{
		// nop
	}
	
	/// <summary>
	/// Creates a new NodeList with the following iterator. 
	/// </summary>
	/// <param name="c">The iterator to add the nodes from.</param>
	public NodeList(INodeCursor c) : base(c)
	{
		// nop
	}
	
	/// <summary>
	/// Creates a new NodeList with the following iterator filtered by <paramref name="predicate"/>. 
	/// </summary>
	/// <param name="nc">The iterator to add the nodes from.</param>
	/// <param name="predicate">The filter to apply.</param>
	public NodeList(INodeCursor nc, IDataAccessor predicate)
		: base(nc, predicate)
	{
	}
	
	/// <summary>
	/// Creates a new NodeList with the following IEnumerator.
	/// </summary>
	/// <param name="en">The enumerator to add the nodes from.</param>
	public NodeList(NI en) : base(en)
	{
		// nop
	}
	
	/// <summary>
	/// Creates a new NodeList with the nodes from the preceding array. 
	/// </summary>
	public NodeList(Node[] a)
	{
		for (int i = 0;i < a.Length; i++)
		{
			AddLast((Node) a[i]);
		}
	}
	
	/// <summary>
	/// Creates a new list containing only one element.
	/// </summary>
	public NodeList(Node v)
	{
		AddLast(v);
	}
	
	/// <summary>
	/// Creates a new copy of the specified <c>NodeList</c>.
	/// </summary>
	public NodeList(NodeList list): this(list.Nodes())
	{
	}
	
	/// <summary>
	/// A fast iterator of all nodes in sequential list order.
	/// </summary>
	public virtual INodeCursor Nodes()
	{
		return new NodeCursor(this);
	}
	
	/// <summary>
	/// Returns the contents of this list as an array.
	/// </summary>
	public virtual Node[] ToNodeArray()
	{
		return (Node[]) ToArray(new Node[Count]);
	}
	
	/// <summary>
	/// Gets the first Node in this list.
	/// </summary>
	public virtual Node FirstNode()
	{
		return (Node) First;
	}
	
	/// <summary>
	/// Simply returns the last object in the list.
	/// </summary>
	public virtual Node LastNode()
	{
		return (Node) Last;
	}
	
	/// <summary>
	/// Removes and returns the last element.
	/// </summary>
	public virtual Node PopNode()
	{
		return (Node) Pop();
	}
	
	/// <summary>
	/// An enumerator that traverses all Nodes in the list in sequential order.
	/// </summary>
	/// <remarks>Use <see cref="Nodes()"/> instead for a faster, weaker iterator.</remarks>
	/// <seealso cref="Nodes"/>
	public IEnumerator<Node> GetEnumerator() {
		return new i9.EnumeratorWrapper<Node>(GetItemEnumerator());
	}
	
	
	internal class NodeCursor: ObjectList.CursorBase, INodeCursor
		{
		readonly NodeList owner;
		public virtual Node Node {
			get {
				return (Node) Current;
			}
		}
		
		public virtual void SeekFirst()
		{
			Next();
			if (!Ok)
				Invalidate();
		}
		
		public virtual void SeekLast()
		{
			Rewind();
			if (!Ok)
				MarkInvalid();
		}

		internal NodeCursor(NodeList list)
			: base( list)
		{
			owner = list;
			// nop
		}
	}
}
}
