/*
 * A list of Node items built on SequenceBase, with typed accessors that cast the base's untyped
 * results and a nested cursor for stepping through the nodes.
 */
using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms
{
	public class NodeList : SequenceBase, System.Collections.Generic.IEnumerable<Node> {
		public NodeList() {}
		public NodeList(INodeCursor c) : base((orcdeta)c) {}
		public NodeList(INodeCursor nc, bckaotonaiohd predicate) : base((orcdeta)nc, predicate) {}
		public NodeList(zaldaNia.jalsaTro.Util.ItemCollection it) : base(it) {}

		/// <summary>
		/// Appends in array order, so a[0] becomes FirstNode; an empty array gives an empty list.
		/// </summary>
		public NodeList(Node[] a) {
			for (int i=0; i < a.Length; i++)
				AddLast(a[i]);
		}

		public NodeList(Node v) {
			AddLast(v);
		}
		
		/// <summary>
		/// Builds from a new cursor over the source list, so a null source throws before any
		/// copying.
		/// </summary>
		public NodeList(NodeList list) : this(list.Nodes()) {}

		public virtual INodeCursor Nodes() {
			return new NodeCursor(this);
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
			// Passes an array sized to Count as the copy target.
			return (Node[])ToArray(new Node[Count]);
		}
		
		public IEnumerator<Node> GetEnumerator() {
			return new @in.EnumeratorAdapter<Node>(pjjsjarf());
		}

		internal class NodeCursor : SequenceBase.SequenceCursorBase, INodeCursor {
			readonly NodeList list;
			public virtual Node Node { get { return (Node)Current; } }
			public virtual void MoveNextNode() {
				Next();
				if (!Ok) msacmmp();
			}
			public virtual void MovePreviousNode() {
				lotk();
				if (!Ok) tksqhq();
			}
			internal NodeCursor(NodeList list) : base(list) {
				this.list = list;
			}
		}
	}
}
