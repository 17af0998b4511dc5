/*
 * A list of Node values built on a shared sequence base. Its typed accessors cast the base's
 * results to Node. It can be walked two ways: with a cursor over the list, or with a generic
 * enumerator that wraps the base's non-generic one.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms {

  /**
   * A List of Node instances (a specialized LinkedList).
   */
  public class NodeList : NodeSequenceBase, System.Collections.Generic.IEnumerable<Node> {
    public NodeList() {
    }

    public NodeList(INodeCursor c) : base(c) {
    }

    public NodeList(INodeCursor nc, INodePredicate predicate) : base(nc, predicate) {
    }

    public NodeList(Util.IDataProvider it) : base(it) {
    }

    /// <summary>
    /// Adds the elements in array order, so the list keeps that order; a null array throws when its
    /// Length is read.
    /// </summary>
    public NodeList(Node[] a) {
      for(int i = 0; i < a.Length; ++i) {
        AddLast(a[i]);
      }
    }

    public NodeList(Node v) {
      AddLast(v);
    }

    /// <summary>
    /// Gets a cursor over list and hands it to the cursor constructor.
    /// </summary>
    public NodeList(NodeList list) : this(list.Nodes()) {
    }

    public virtual INodeCursor Nodes() {
      return new NodeListCursor(this);
    }

    public virtual Node FirstNode() {
      return (Node) First;
    }

    public virtual Node LastNode() {
      return (Node) Last;
    }

    public virtual Node PopNode() {
      return (Node) Pop();
    }

    public virtual Node[] ToNodeArray() {
      return (Node[]) ToArray(new Node[Count]);
    }

    #region IEnumerable<Node> Members

    public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
      return new YEnum<Node>(GetNonGenericEnumerator());
    }

    #endregion

    internal class NodeListCursor : NodeSequenceBase.AbstractListMapper, INodeCursor {
      private readonly NodeList owner;

      internal NodeListCursor(NodeList list) : base(list) {
        owner = list;
      }

      public virtual Node Node {
        get { return (Node) Current; }
      }

      /// <summary>
      /// Moves forward first and then throws if the cursor is no longer Ok, so a failed step raises
      /// an error.
      /// </summary>
      public virtual void Advance() {
        Next();
        if(!Ok) {
          ThrowNoSuchElement();
        }
      }

      /// <summary>
      /// Works like Advance, but moves backward and uses the matching previous-element error.
      /// </summary>
      public virtual void Retreat() {
        Prev();
        if(!Ok) {
          ThrowNoSuchPreviousElement();
        }
      }
    }
  }
}
