using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Base;
using zaldaNia.jalsaTro.Util;
using System.Numerics;
namespace zaldaNia.jalsaTro.Algorithms {
  ///<summary>
  ///List of <see cref="zaldaNia.jalsaTro.Algorithms.Node">Node</see> objects.
  ///Note that a single node object may appear more than once in one structure.
  ///</summary>
  public class NodeList: YList, IEnumerable<Node> {
    public NodeList(): base(){ }
    public NodeList(INodeCursor c): base(c){ }
    public NodeList(INodeCursor nc,IDataProvider predicate): base(nc,predicate){ }
    public NodeList(IDataCollection it): base(it){ }
    public NodeList(Node[] a) { 
        for (int i = 0; i < a.Length; ++i) AddLast(a[i]); 
      }  
    public NodeList(Node v): base() { 
        AddLast(v); 
      }  
    public NodeList(NodeList list): this(list.Nodes()) { }
    
    ///<summary>Returns a node cursor for the list.</summary>
    ///<returns>The node cursor.</returns>
    public virtual INodeCursor Nodes(){ return new NodeListCursor(this);}
    ///<summary>Returns the first node in the list.</summary>
    ///<returns>The first node in the list.
    ///</returns>
    public virtual Node FirstNode(){ return (Node)First;}      
    ///<summary>Returns the last node in the list.</summary>
    ///<returns>The last node in the list.
    ///</returns>
    public virtual Node LastNode() { return (Node) Last; }
    ///<summary>Pops a node from the list and returns this node.</summary>
    ///<returns>The popped node.</returns>
    public virtual Node PopNode(){ return (Node)Pop();}
    public virtual Node[] ToNodeArray() { return (Node[])ToArray(new Node[Count]); }
    public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
        return new SimpleEnumerator<Node>(Iter());
      }
      
  internal class NodeListCursor : SequenceCursor, INodeCursor {
    private readonly NodeList list;
    public virtual Node Node { get { return (Node) Current; } }
    public virtual void MoveToFirst() { Next(); if (!Ok) MoveAfterLast(); }
    public virtual void MoveToLast() { MoveBeforeFirst(); if (!Ok) Reset(); }
    internal NodeListCursor(NodeList A_0): base(A_0){ list = A_0; }
  }

  }
}
