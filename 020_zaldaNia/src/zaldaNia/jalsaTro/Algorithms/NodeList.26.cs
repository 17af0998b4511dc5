/*
 * Presents a general-purpose list as a list of Node items, filled from cursors, item sources,
 * arrays or another list. The typed accessors cast what the base list returns, and its cursor
 * wraps around at both ends.
 */
using ItemSource = zaldaNia.jalsaTro.Util.ItemSource;

namespace zaldaNia.jalsaTro.Algorithms
{
  using System.Collections.Generic;
  public class NodeList : ListBase, IEnumerable<Node> {
   		public NodeList() {}

   		public NodeList(INodeCursor c) : base(c) {}

   		public NodeList(INodeCursor nc, DataSourceBase predicate) : base(nc,predicate) {}

   		public NodeList(ItemSource it) : base(it) {}

   		/// <summary>
   		/// Appends in array order, so a[0] becomes the first node.
   		/// </summary>
   		public NodeList(Node[] a) {
   			for (int i = 0; i < a.Length; i++) {
      			AddLast(a[i]);
    		}
  		}

  		public NodeList(Node v) {
   			AddLast(v);
  		}

  		/// <summary>
  		/// Copies by passing the source list's cursor to the cursor constructor.
  		/// </summary>
  		public NodeList(NodeList list) : this(list.Nodes()) {}

  		public virtual INodeCursor Nodes() {
    		return new NodeListCursor(this);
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
    		return (Node[])ToArray(new Node[Count]);
  		}

  		public IEnumerator<Node> GetEnumerator() {
    		return new @in.EnumeratorWrapper<Node>(CreateEnumerator());
  		}

  		internal class NodeListCursor : ListBase.ListCursorBase, INodeCursor {
   			public  virtual Node Node {
    			get {
      				return (Node)Current;
    			}
 			}

   			/// <summary>
   			/// Past the last node this moves to the first, so three nodes are visited 0, 1, 2, 0.
   			/// </summary>
   			public  virtual void StepForward() {
    			Next();
    			if (!Ok) {
     				ToFirst();
    			}
 			}

   			/// <summary>
   			/// Before the first node this lands on the last.
   			/// </summary>
   			public  virtual void StepBackward() {
    			Prev();
    			if (!Ok) {
     				ToLast();
    			}
 			}
    		
    		private readonly NodeList nodeList;
    		
 			internal NodeListCursor(NodeList list) : base(list) {
		  		nodeList = list;
		  	}
   		}
   		
    }
}
