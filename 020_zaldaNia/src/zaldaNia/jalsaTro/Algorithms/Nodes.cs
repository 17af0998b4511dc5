namespace zaldaNia.jalsaTro.Algorithms {
    public class NodeList : ObjectList, System.Collections.Generic.IEnumerable<Node> {
    public NodeList(){}
    /// <summary>
    /// The cursor is cast to NodeCollection, so passing any other INodeCursor implementation throws
    /// InvalidCastException.
    /// </summary>
    public NodeList(INodeCursor c) : base((NodeCollection)c) {
    }
    public NodeList(INodeCursor nc, NodePredicate predicate) : base((NodeCollection)nc, predicate) {
    }
    public NodeList(zaldaNia.jalsaTro.Util.ListSource it) : base(it) {
    }
    public NodeList(Node[] nodes) {
      for (int i = 0; i < nodes.Length; i++)
        AddLast(nodes[i]);
    }
    public NodeList(Node v) {
      AddLast(v);
    }
    /// <summary>
    /// Copies by chaining to the cursor constructor with list.Nodes(), which in turn casts that
    /// cursor to NodeCollection.
    /// </summary>
    public NodeList(NodeList list) : this(list.Nodes()) {
    }
    public virtual INodeCursor Nodes() {
      return new NodeList.NodeCursor(this);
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
      // The target array is pre-sized to Count so ToArray fills it in place and the cast to Node[]
      // holds.
      return (Node[]) ToArray(new Node[Count]);
    }
    public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
           // Enumeration runs over GetCursor() rather than Nodes(), so it uses the base list
           // cursor and does not wrap around.
           return new @in.CursorEnumerator<Node>(GetCursor());
    }
    internal class NodeCursor : ObjectList.ListCursor, INodeCursor {
      private readonly NodeList owner;
      public virtual Node Node {
        get { return ((Node) Current); }
      }
      /// <summary>
      /// Advance wraps cyclically: on a three-node list, advancing from the third node fails Ok and
      /// resets to the first.
      /// </summary>
      public virtual void Advance() {
        Next();
        if (!Ok)
          ToFirst(); 
      }
      /// <summary>
      /// Retreat mirrors Advance, so stepping back from the first node lands on the last.
      /// </summary>
      public virtual void Retreat() {
        Prev();
        if (!Ok)
          ToLast(); 
      }
      internal NodeCursor(NodeList list) : base(list) {
        owner = list;
      }
    }
  }
}
