/*
 * A linked list of Node values built on LinkedListBase: typed accessors cast base results to Node,
 * a nested cursor walks the list in both directions, and GetEnumerator exposes it as
 * IEnumerable<Node>. Constructors fill it from arrays, single nodes, cursors or other lists.
 */
namespace zaldaNia.jalsaTro.Algorithms {
  public class NodeList:LinkedListBase, System.Collections.Generic.IEnumerable<Node> {
    public NodeList() {
    }
    public NodeList(INodeCursor c) : base((NodeSequence)c) {
    }
    public NodeList(INodeCursor nc, pidilsciglohe predicate) : base((NodeSequence)nc, predicate) {
    }
    public NodeList(zaldaNia.jalsaTro.Util.ItemSource it):base(it) {
    }
    
    /// <summary>
    /// Nodes are appended in array order, so nodes[0] becomes FirstNode; a null array throws.
    /// </summary>
    public NodeList(Node[] nodes) {
      for(int i = 0; i < nodes.Length; i++) {
        AddLast(nodes[i]);
      }
    }
    
    public NodeList(Node v) {
      AddLast(v);
    }
    
    /// <summary>
    /// Copies by chaining to the cursor constructor with a fresh cursor over list.
    /// </summary>
    public NodeList(NodeList list) : this(list.Nodes()) {}
    public virtual INodeCursor Nodes() {
      return new NodeList.NodeCursor(this);
    }
    internal class NodeCursor:LinkedListBase.LinkedListCursorBase, INodeCursor {
      private readonly NodeList list;
      public virtual Node Node {
        get {
          return (Node)Current;
        }
      }
      /// <summary>
      /// Once Next leaves the cursor not Ok, abhoetr runs.
      /// </summary>
      public virtual void Advance() {
        Next();
        if(!Ok) {
          abhoetr();
        }
      }
      public virtual void MovePrevious() {
        bckl();
        if(!Ok) {
          ndokdf();
        }
      }
      internal NodeCursor(NodeList list):base(list) {
        this.list = list;
      }
    }
    public virtual Node FirstNode() {
      return (Node)First;
    }
    public virtual Node LastNode() {
      return (Node)Last;
    }
    public virtual Node PopNode() {
      return (Node)Pop();
    }
    public virtual Node[] ToNodeArray() {
      // The target array is sized to Count before the base fills it.
      return (Node[])ToArray(new Node[Count]);
    }
    public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
      return new EnumeratorAdapter<Node>(bohdrhmk());
    }
  }
}
