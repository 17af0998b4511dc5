/*
 * Holds Node items in a base List and gives it node-typed accessors, each casting the base result
 * to Node. Constructors fill the list from arrays, single nodes, cursors or another NodeList.
 * Nodes() returns a NodeEnumerator cursor over the list, and GetEnumerator wraps the base
 * enumeration for IEnumerable<Node>.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Algorithms
{
	// Encapsulates an ordered collection of nodes.
	public class NodeList : List, IEnumerable<Node>
	{
	  public NodeList() : base()
	  {
	  }

	  public NodeList(NodeCursor c) : base(c)
	  {
	  }

	  public NodeList(NodeCursor nc, DataAccessor predicate) : base(nc, predicate)
	  {
	  }

	  public NodeList(zaldaNia.jalsaTro.Util.ListEnumerable it) : base(it) 
	  {
	  }

	  /// <summary>
	  /// Appends in index order, so a[0] becomes the first node.
	  /// </summary>
	  public NodeList(Node[] a) : base()
	  {
		for (int i = 0; i < a.Length; i++)
		{
		  AddLast(a[i]);
		}
	  }

	  public NodeList(Node v) : base()
	  {
		AddLast(v);
	  }

	  /// <summary>
	  /// Copies through the source's Nodes() cursor, so a subclass override of Nodes changes what
	  /// is copied.
	  /// </summary>
	  public NodeList(NodeList list) : this(list.Nodes())
	  {
	  }

	  public virtual NodeCursor Nodes()
	  {
		return new NodeEnumerator(this);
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
		// Sizes the target array to Count before the base ToArray fills it.
		return (Node[])ToArray(new Node[Count]);
	  }

	  public IEnumerator<Node> GetEnumerator()
	  {
		return new CursorEnumerator<Node>(DoStdEnumeration());
	  }

	  // The implementation of the NodeCursor interface that is used by NodeLists.
	  internal class NodeEnumerator : SequenceCursor, NodeCursor
	  {
		private readonly NodeList owner;

		virtual public Node Node
		{
		  get
		  {
			return (Node)Current;
		  }
		}
		/// <summary>
		/// When Next leaves the cursor not Ok, this calls toFirst instead of stopping, and
		/// MovePrevious calls toLast in the same case.
		/// </summary>
		virtual public void MoveNext()
		{
		  Next();
		  if (!Ok)
		  {
			toFirst();
		  }
		}
		virtual public void MovePrevious()
		{
		  Prev();
		  if (!Ok)
		  {
			toLast();
		  }
		}
		internal NodeEnumerator(NodeList list) : base(list)
		{
		  owner = list;
		}
	  }
	}
}
