using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms {
/// <summary>
/// The node list maintains a linearly ordered list of nodes.
/// </summary>
/// <remarks>
/// The node list maintains a linearly ordered list of nodes similar to its superclass
/// <see cref="PointPath" />.
/// </remarks>
public class NodeList : PointPath, IEnumerable<Node> {
	/// <summary>
	/// The default constructor creates
	/// an empty node list.
	/// </summary>
	public NodeList() {}

	/// <summary>
	/// Creates a node list containing the nodes supplied by the specified node cursor.
	/// </summary>
	/// <param name="c">the node cursor which supplies the nodes.</param>
	public NodeList(INodeCursor c) : base((ICursor) c) {}

	/// <summary>
	/// Creates a new node list containing only those nodes from the specified node cursor which
	/// satisfy the given predicate.
	/// </summary>
	/// <param name="nc">the node cursor which supplies the candidate nodes.</param>
	/// <param name="predicate">a filter used for filtering the nodes.</param>
	public NodeList(INodeCursor nc, IDataMapReader predicate) : base((ICursor) nc, predicate) {}

	/// <summary>
	/// Constructs a node list from an iterator over nodes.
	/// </summary>
	/// <param name="it">iterator over the nodes.</param>
	public NodeList(IIterator it) : base(it) {}

	/// <summary>
	/// Creates a node list with all the nodes from the specified array.
	/// </summary>
	/// <param name="a">the array of nodes.</param>
	public NodeList(Node[] a) {
		for (int i = 0; i < a.Length; i++) {
			AddLast(a[i]);
		}
	}

	/// <summary>
	/// Creates a node list with only the specified node.
	/// </summary>
	/// <param name="v">the node.</param>
	public NodeList(Node v) {
		AddLast(v);
	}

	/// <summary>
	/// Creates a copy of the specified node list.
	/// </summary>
	/// <param name="list">the list.</param>
	public NodeList(NodeList list) : this(list.Nodes()) {}


	/// <summary>
	/// Gets a node cursor for iterating over the nodes.
	/// </summary>
	/// <returns> a node cursor.</returns>
	public virtual INodeCursor Nodes() {
		return new NodeEnumerator(this);
	}

	/// <summary>
	/// Returns the first node of this list.
	/// </summary>
	/// <returns> the first node of this list.</returns>
	public virtual Node FirstNode() {
		return (Node) First;
	}

	/// <summary>
	/// Returns the last node of this list.
	/// </summary>
	/// <returns> the last node of this list.</returns>
	public virtual Node LastNode() {
		return (Node) Last;
	}

	/// <summary>
	/// Removes and returns the <b>first</b> node of this list.
	/// </summary>
	/// <returns> the node which had been stored at the first position of this node list.</returns>
	public virtual Node PopNode() {
		return (Node) Pop();
	}
	
	/// <summary>
	/// Returns a new array containing all of the elements in this node list.
	/// </summary>
	/// <returns>an array containing all of the elements in this list in proper sequence.</returns>
	public virtual Node[] ToNodeArray() {
		return (Node[]) ToArray(new Node[Count]);
	}
	
	public new IEnumerator<Node> GetEnumerator() {
		return new @in.EnumeratorAdapter<Node>(GetCursor());
	}
	
	internal class NodeEnumerator : PointPath.LinkedListCursor, INodeCursor {
		private readonly NodeList list;

	    public virtual Node Node {
			get {return (Node) Current;}
		}

		public virtual void MoveNext() {
			Next();
			if (!IsValid) Clone();
		}

		public virtual void MovePrevious() {
			Reset();
			if (!IsValid) Prev();
		}

		internal NodeEnumerator(NodeList list) : base(list) {
			this.list = list;
		}
	}
}
}
