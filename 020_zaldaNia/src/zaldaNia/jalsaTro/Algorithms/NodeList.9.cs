using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
  /// <summary>List implementation for use with the <see cref="T:zaldaNia.jalsaTro.Algorithms.Graph" /> class.</summary>
  public class NodeList : LinkedObjectList, IEnumerable<Node>
  {
    /// <summary>Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class.</summary>
    public NodeList()
    {
    }

    /// <summary>Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// containing elements copied from the specified cursor.</summary>
    /// <param name="c">The elements to insert into the list.</param>
    public NodeList(INodeCursor c)
      : base((ICursor) c)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// containing elements copied from the specified cursor.
    /// </summary>
    /// <param name="nc">The elements to insert into the list.</param>
    /// <param name="predicate">Only the Node objects evaluating to <c>true</c>
    /// when used as a parameter of predicate are inserted into the list.</param>
    public NodeList(INodeCursor nc, IElementFilter predicate)
      : base((ICursor) nc, predicate)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// from the specified node source.
    /// </summary>
    /// <param name="it">The elements to insert into the list.</param>
    public NodeList(NodeCollectionSource it)
      : base(it)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// containing elements copied from the specified array.
    /// </summary>
    /// <param name="a">The elements to insert into the list.</param>
    public NodeList(Node[] a)
    {
      for (int index = 0; index < a.Length; ++index)
        this.AddLast(a[index]);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// containing a single element.
    /// </summary>
    /// <param name="v">The element to insert into the list.</param>
    public NodeList(Node v)
    {
      this.AddLast(v);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.Algorithms.NodeList" /> class
    /// containing elements copied from the specified list.
    /// </summary>
    /// <param name="list">The list from which the elements are copied.</param>
    public NodeList(NodeList list)
      : this(list.Nodes())
    {
    }

    /// <summary>Gets the <see cref="T:zaldaNia.jalsaTro.Algorithms.INodeCursor" /> for this list.</summary>
    /// <returns>A <see cref="T:zaldaNia.jalsaTro.Algorithms.INodeCursor" /> that can be used
    /// to navigate the nodes in this collection.</returns>
    public virtual INodeCursor Nodes()
    {
      return new NodeCursor(this);
    }

    /// <summary>
    /// Gets the first <see cref="T:zaldaNia.jalsaTro.Algorithms.Node" /> instance
    /// contained in this list.
    /// </summary>
    /// <returns>The Node at
    /// the beginning of this list.</returns>
    public virtual Node FirstNode()
    {
      return (Node) this.First;
    }

    /// <summary>
    /// Gets the last <see cref="T:zaldaNia.jalsaTro.Algorithms.Node" /> instance
    /// contained in this list.
    /// </summary>
    /// <returns>The Node at
    /// the end of this list.</returns>
    public virtual Node LastNode()
    {
      return (Node) this.Last;
    }

    /// <summary>Removes a Node from this list and returns it.</summary>
    /// <returns>The Node removed from this list.</returns>
    public virtual Node PopNode()
    {
      return (Node) this.Pop();
    }

    /// <summary>Copies the elements of this NodeList to a new array of type <see cref="T:zaldaNia.jalsaTro.Algorithms.Node" />.</summary>
    /// <returns>A new array containing the elements of this NodeList.</returns>
    public virtual Node[] ToNodeArray()
    {
      return (Node[]) (object) this.ToArray((System.Array) new Node[this.Count]);
    }

    /// <summary>
    /// Returns an enumerator that you can use to search this node collection.
    /// </summary>
    /// <returns>An enumerator for this node list.</returns>
    public IEnumerator<Node> GetEnumerator()
    {
      return new i9.EnumeratorWrapper<Node>(this.GetListEnumerator());
    }

    /// <summary>Represents a cursor for the NodeList class.</summary>
    /// <seealso cref="M:zaldaNia.jalsaTro.Algorithms.NodeList.Nodes" />
    internal class NodeCursor : ernth.CursorBase, INodeCursor
    {
      private readonly NodeList azm;

      /// <summary>Gets the node instance at the current position.</summary>
      /// <value>A node.</value>
      public virtual Node Node
      {
        get
        {
          return (Node) this.Current;
        }
      }

      /// <summary>Moves this cursor to the next node, or to the end if there is none.</summary>
      public virtual void Advance()
      {
        this.Next();
        if (this.Ok)
          return;
        this.MoveToEnd();
      }

      /// <summary>Moves this cursor to the start, refreshing it if it is not valid there.</summary>
      public virtual void Retreat()
      {
        this.MoveToStart();
        if (this.Ok)
          return;
        this.Refresh();
      }

      /// <summary>Creates a NodeList.NodeCursor.</summary>
      /// <param name="A_0">the underlying list.</param>
      internal NodeCursor(NodeList A_0)
        : base(A_0)
      {
        this.azm = A_0;
      }
    }
  }
}
