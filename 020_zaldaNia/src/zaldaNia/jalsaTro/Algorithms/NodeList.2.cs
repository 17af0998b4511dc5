/*
 * Holds Node elements on top of NodeSequence: constructors fill it from a cursor, an iterator, an
 * array or one node, and accessors cast the base sequence's untyped results back to Node. Nodes()
 * gives a NodeCursor bound to this list, and GetEnumerator wraps Iterator() so foreach works.
 */
namespace zaldaNia.jalsaTro.Algorithms 
{
   using System.Collections.Generic;
   using System.Numerics;
   using System.Collections;
   using zaldaNia.jalsaTro.Util;

public class NodeList : NodeSequence, System.Collections.Generic.IEnumerable<Node> 
{
   
   public NodeList() 
   {
   }
   
   public NodeList(INodeCursor c) : base((ICursor)(c)) 
   {
   }
   
   public NodeList(INodeCursor nc, IDataProvider predicate) : base((ICursor)(nc), predicate) 
   {
   }
   
   public NodeList(zaldaNia.jalsaTro.Util.IIterator it) : base(it) 
   {
   }
   
   /// <summary>
   /// Appends the elements in index order, so the list keeps the array's order; an empty array
   /// leaves it empty.
   /// </summary>
   public NodeList(Node[] a) 
   {
      int g;
      g = 0;
      for (; g < a.Length; g++) 
      {
         this.AddLast(a[g]);
      }
   }
   
   public NodeList(Node v) 
   {
      this.AddLast(v);
   }
   
   /// <summary>
   /// Copies by walking a new cursor over the source list through the cursor constructor.
   /// </summary>
   public NodeList(NodeList list) : this(list.Nodes()) 
   {
   }
   
   
   public virtual INodeCursor Nodes()
   {
      return new NodeList.NodeCursor(this);
   }
   
   public virtual Node FirstNode() 
   {
      return (Node)(this.First);
   }
   
   public virtual Node LastNode() 
   {
      return (Node)(this.Last);
   }
   
   public virtual Node PopNode() 
   {
      return (Node)(this.Pop());
   }
   
   public virtual Node[] ToNodeArray() 
   {
      return (Node[])(this.ToArray(new Node[Count]));
   }
   
   public System.Collections.Generic.IEnumerator<Node> GetEnumerator()
   {
      return new EnumeratorAdapters.IteratorEnumerator<Node>(this.Iterator());
   }
   
   internal class NodeCursor : NodeSequence.SequenceCursor, INodeCursor 
   {
      private readonly NodeList owner;
      
      public virtual Node Node 
      {
         get 
         {
            return (Node)(this.Current);
         }
      }
      
      /// <summary>
      /// Steps once with Next and invalidates the cursor if it is then not Ok.
      /// </summary>
      public virtual void ToFirst()
      {
         this.Next();
         if(!this.Ok)
         {
            this.Invalidate();
         }
      }
      
      /// <summary>
      /// Calls Reset, and Restart only when the cursor is not Ok afterwards.
      /// </summary>
      public virtual void ToLast()
      {
         this.Reset();
         if(!this.Ok)
         {
            this.Restart();
         }
      }
      
      internal NodeCursor(NodeList list) : base(list)  
      {
         this.owner = list;
      }
   }
}
}
