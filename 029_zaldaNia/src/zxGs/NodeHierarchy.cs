/*
 * Keeps a parent/child tree over the nodes of an nxtG graph. The tree is stored as doubly linked
 * sibling lists inside the i3G3 record that each ox5h.lx4U node carries in fx4I, and a private
 * root stands in for the null top-level parent. Public calls such as SetParent, MakeGroupNode and
 * CreateNode check membership, record undo units through the graph's PxX7 service, and then go
 * through MoveNode, SetGroupNodeFlag and Link, which edit the links and raise ParentChanged or
 * IsGroupNodeChanged. Enumerators check a per-parent version counter that Link bumps on each
 * change. Nested lookup decorators and drag handlers let a drag reparent nodes onto group nodes
 * and move a group together with its children and their bends.
 */
namespace zxGs {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Input;
	using zaldaNia.Controls;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;
	using zaldaNia.Utils;

	/// <summary>
	/// A node whose fx4I is null counts as outside the hierarchy. Every public method takes null as
	/// the top level and maps it to the private root.
	/// </summary>
	internal class NodeHierarchy
	{
		// Fields
		private readonly ox5h.lx4U root;
		/// <summary>
		/// Used for membership tests through BSo8, for the PxX7 undo lookup and for creating nodes
		/// through mxt8.
		/// </summary>
		private readonly nxtG graph;
		/// <summary>
		/// GetParent reports null for nodes listed here. Enumeration and counting of a non-root
		/// parent's children skip them, and the root's child list shows them after its linked
		/// children. ChildEnumerator copies this list and throws if its size later changes.
		/// </summary>
		private readonly List<INode> detachedNodes = new List<INode>();
		/// <summary>
		/// The one value that GroupInsetsProvider returns for every group node that has no P3Gr
		/// provider of its own.
		/// </summary>
		private readonly InsetsD groupInsets = new InsetsD(5d);
		/// <summary>
		/// Entries are created on first acquire. Either release method removes an entry once the
		/// values it reads through d() and b() are both zero or below.
		/// </summary>
		private readonly Dictionary<INode, T3LO> parentEntries = new Dictionary<INode, T3LO>();

		// Events
		public event EventHandler<Q3SW> ParentChanged;
		public event EventHandler<Q3SW> IsGroupNodeChanged;

		// Methods
		internal NodeHierarchy([Fxfb] nxtG graph)
		{
			if (graph == null)
				throw new ArgumentNullException("graph");

			this.graph = graph;
			// The root gets its own i3G3 with the group flag set, and MakeGroupNode refuses to
			// clear it, so AddToParent never has to promote the root.
			root = new ox5h.lx4U(graph.Kxul) { fx4I = new ox5h.i3G3() { n3GB = true } };

			// Each node already in the graph becomes a top-level non-group child, appended in the
			// order j0l1 yields them.
			if (graph.j0l1().Count > 0)
			{
				foreach (INode node in graph.j0l1())
				{
					AddToParent(root, (ox5h.lx4U)node, false, null);
				}
			}
		}

		/// <summary>
		/// The arguments are built from the node, its previous parent and the node's group flag as
		/// read at the time of the call.
		/// </summary>
		protected virtual void OnParentChanged(INode node, INode oldParent, INode newParent)
		{
			if (ParentChanged != null)
			{
				ParentChanged(this, new Q3SW(node, oldParent, IsGroupNode(node)));
			}
		}

		/// <summary>
		/// SetGroupNodeFlag writes the flag before calling this, so handlers read the new value
		/// from the node and get the old one from the arguments.
		/// </summary>
		protected virtual void OnIsGroupNodeChanged(INode node, INode parent, bool oldValue)
		{
			if (IsGroupNodeChanged != null)
			{
				IsGroupNodeChanged(this, new Q3SW(node, parent, oldValue));
			}
		}

		/// <summary>
		/// A null node means the root, which is always in the hierarchy. Any other node must be in
		/// the graph, must be an ox5h.lx4U and must still carry the fx4I record that
		/// RemoveFromHierarchy clears.
		/// </summary>
		private bool IsInHierarchy(INode node)
		{
			if (node != null)
				return graph.BSo8(node) && node is ox5h.lx4U && ((ox5h.lx4U)node).fx4I != null;
			else
				return true;
		}

		/// <summary>
		/// A non-group parent is promoted first, through MakeGroupNode, which records undo. A
		/// caller-supplied record positions the child through its I3G0 link, so a record kept from
		/// an earlier placement puts the child back before that sibling. A fresh record has I3G0
		/// null, so the child is appended. A child that already has fx4I keeps that record, and
		/// info is ignored.
		/// </summary>
		private void AddToParent(ox5h.lx4U parent, ox5h.lx4U child, bool isGroupNode, ox5h.i3G3 info)
		{
			if (parent.fx4I == null)
				throw new InvalidOperationException("Parent is not in hierarchy.");

			if (!parent.fx4I.n3GB)
				MakeGroupNode(parent, true);

			if (child.fx4I == null)
			{
				if (info != null)
					child.fx4I = info;
				else
					child.fx4I = new ox5h.i3G3() { n3GB = isGroupNode };
			}

			Link(child, parent, child.fx4I.I3G0);
		}

		/// <summary>
		/// Each child moves up to node's own parent and is appended there. Reading R3GV again on
		/// each pass works because Link removes that first child from node's list. Clearing fx4I at
		/// the end makes IsInHierarchy report the node as gone. The version bump before it makes
		/// any ChildEnumerator still holding this record throw.
		/// </summary>
		private void RemoveFromHierarchy(ox5h.lx4U node)
		{
			ox5h.lx4U parent = node.fx4I.G3Ge;
			INode parentNode = ToNode(parent);
			while (node.fx4I.R3GV != null)
			{
				ox5h.lx4U child = node.fx4I.R3GV;
				Link(child, parent, null);
				OnParentChanged(child, node, parentNode); // methode kann overridden werden
			}

			Link(node, null, null);
			if (node.fx4I != null)
			{
				node.fx4I.E3GM = node.fx4I.E3GM + 1;
				node.fx4I = null;
			}
		}

		/// <summary>
		/// Maps the private root back to null, the form the public methods use for the top level.
		/// </summary>
		private INode ToNode(ox5h.lx4U item)
		{
			if (item != root)
				return item;
			else
				return null;
		}

		/// <summary>
		/// Moves a node without recording undo. A null newParent means the root. A move to the
		/// current parent returns at once, ignoring nextSibling. The cycle check follows G3Ge from
		/// the new parent up to the root: in a chain A &gt; B &gt; C, moving A under C visits C,
		/// then B, then A, and throws.
		/// </summary>
		private void MoveNode(INode node, INode newParent, INode nextSibling)
		{
			ox5h.lx4U child = (ox5h.lx4U)node;
			ox5h.lx4U parent = (ox5h.lx4U)newParent;
			if (parent == null)
			{
				parent = root;
			}
			if (child.fx4I.G3Ge == parent)
			{
				return;
			}
			if (!parent.fx4I.n3GB)
			{
				SetGroupNodeFlag(parent, true);
			}
			for (ox5h.lx4U ancestor = parent; ancestor != null; ancestor = ancestor.fx4I.G3Ge)
			{
				if (ancestor == child)
				{
					throw new InvalidOperationException("Cannot make 'child' a descendant of itself!");
				}
			}
			ox5h.lx4U oldParent = child.fx4I.G3Ge;
			Link(child, parent, (ox5h.lx4U)nextSibling);

			this.OnParentChanged(child, ToNode(oldParent), ToNode(parent));
		}

		/// <summary>
		/// When the parent changes, the node is first cut out of the old list. A null previous
		/// sibling (N3GS) means the node was first, so the old parent's R3GV moves to its next
		/// sibling (I3G0). A null next sibling means it was last, so b3Gg moves back to the
		/// previous one. A null new parent ends the call after the old parent's count and version
		/// change.
		/// </summary>
		private void Link(ox5h.lx4U node, ox5h.lx4U parent, ox5h.lx4U before)
		{
			ox5h.i3G3 info = node.fx4I;
			ox5h.lx4U oldParent = info.G3Ge;
			if (oldParent != parent)
			{
				if (oldParent != null)
				{
					if (info.N3GS == null)
					{
						oldParent.fx4I.R3GV = info.I3G0;
					}
					else
					{
						info.N3GS.fx4I.I3G0 = info.I3G0;
					}

					if (info.I3G0 == null)
					{
						oldParent.fx4I.b3Gg = info.N3GS;
					}
					else
					{
						info.I3G0.fx4I.N3GS = info.N3GS;
					}

					oldParent.fx4I.K3Gb = oldParent.fx4I.K3Gb - 1;
					oldParent.fx4I.E3GM = oldParent.fx4I.E3GM + 1;
				}
				if (parent == null)
				{
					return;
				}
			}

			// Append: the former last child, or R3GV when the list is empty, now points at node,
			// and node becomes b3Gg.
			if (before == null)
			{
				ox5h.lx4U last = parent.fx4I.b3Gg;
				if (last != null)
				{
					last.fx4I.I3G0 = node;
				}
				else
				{
					parent.fx4I.R3GV = node;
				}
				parent.fx4I.b3Gg = node;
				info.N3GS = last;
				info.I3G0 = null;
			}
			else
			{
				// Insert before 'before'. With children X, Y and before = Y, X.I3G0 and Y.N3GS
				// both end up pointing at node, giving X, node, Y. If Y was first, node becomes
				// R3GV instead.
				ox5h.lx4U previous = before.fx4I.N3GS;
				if (previous != null && previous != node)
				{
					previous.fx4I.I3G0 = node;
				}
				info.N3GS = previous;
				before.fx4I.N3GS = node;
				if (parent.fx4I.R3GV == null || parent.fx4I.R3GV == before)
				{
					parent.fx4I.R3GV = node;
				}
				info.I3G0 = before;
			}

			// Raising E3GM here is what makes a ChildEnumerator over this parent throw on its next
			// step.
			info.G3Ge = parent;
			parent.fx4I.K3Gb = parent.fx4I.K3Gb + 1;
			parent.fx4I.E3GM = parent.fx4I.E3GM + 1;
		}

		/// <summary>
		/// Null asks for the top-level children. The ChildList keeps only the parent and reads its
		/// links on every access, so it reflects later changes instead of a snapshot.
		/// </summary>
		public IListEnumerable<INode> GetChildNodes(INode node)
		{
			if (node != null && !graph.BSo8(node))
			{
				throw new ArgumentException("Node is not in this graph", "node");
			}
			ox5h.lx4U parent = (node != null) ? ((ox5h.lx4U)node) : root;
			return new ChildList(this, parent);
		}

		/// <summary>
		/// Returns the stored K3Gb, which still counts detached children, unlike ChildList.Count.
		/// </summary>
		public int GetOutDegree(INode node)
		{
			ox5h.lx4U parent = (node != null) ? ((ox5h.lx4U)node) : root;
			return parent.fx4I.K3Gb;
		}

		/// <summary>
		/// Walks from the nearer end. With 5 children, index 2 passes 2 &lt;= 5 / 2 and steps
		/// forward twice from R3GV. Index 3 starts at b3Gg with position 4 and steps back once.
		/// Detached children are counted like any other.
		/// </summary>
		public INode GetChild(INode node, int index)
		{
			ox5h.lx4U parent = (node != null) ? ((ox5h.lx4U)node) : root;
			if (index < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (index >= parent.fx4I.K3Gb)
			{
				throw new IndexOutOfRangeException();
			}
			ox5h.lx4U child;
			int position;
			if (index <= parent.fx4I.K3Gb / 2)
			{
				child = parent.fx4I.R3GV;
				while (index-- > 0)
				{
					child = child.fx4I.I3G0;
				}
			}
			else
			{
				child = parent.fx4I.b3Gg;
				position = parent.fx4I.K3Gb - 1;
				while (index < position)
				{
					child = child.fx4I.N3GS;
					position--;
				}
			}

			return child;
		}

		/// <summary>
		/// ChildEnumerator throws once the parent's list or the detached list changes; the
		/// ChildList enumerators do not.
		/// </summary>
		public IEnumerator<INode> GetEnumerator(INode node)
		{
			ox5h.lx4U parent = (node != null) ? ((ox5h.lx4U)node) : root;
			return new ChildEnumerator(parent, this);
		}

		/// <summary>
		/// Detached nodes answer null before any membership check. A top-level node also answers
		/// null, because its G3Ge is the root.
		/// </summary>
		public virtual INode GetParent(INode node)
		{
			if (detachedNodes.Contains(node))
			{
				return null;
			}
			if (!(node is ox5h.lx4U) || ((ox5h.lx4U)node).fx4I == null)
			{
				throw new ArgumentException("Child node is not in this graph", "child");
			}
			return this.ToNode(((ox5h.lx4U)node).fx4I.G3Ge);
		}

		/// <summary>
		/// Null is the root and always a group. Any other node must be in the graph and in the
		/// hierarchy.
		/// </summary>
		public virtual bool IsGroupNode(INode node)
		{
			if (node != null)
			{
				if (!(node is ox5h.lx4U item) || item.fx4I == null || !graph.BSo8(node))
				{
					throw new ArgumentException("Node is not in this graph", "node");
				}
				return item.fx4I.n3GB;
			}
			return true;
		}

		/// <summary>
		/// The checks run in this order: the root can only stay a group, the node must be in the
		/// hierarchy, an unchanged flag returns with no undo unit and no event, and a node with a
		/// child cannot be demoted. The graph.Uxts unit is added before the flag changes.
		/// </summary>
		public virtual void MakeGroupNode(INode node, bool isGroupNode)
		{
			if (node == null && !isGroupNode)
			{
				throw new InvalidOperationException("Cannot make the root a non-group node.");
			}
			if (!IsInHierarchy(node))
			{
				throw new ArgumentException("Node not in this graph.", "node");
			}
			if (IsGroupNode(node) == isGroupNode)
			{
				return;
			}
			if (!isGroupNode && ((ox5h.lx4U)node).fx4I.R3GV != null)
			{
				throw new InvalidOperationException("Cannot set the type of the node to non-group as long as it has children.");
			}

			PxX7 undoSupport = UndoSupport;
			if (undoSupport != null)
			{
				undoSupport.W04E(graph.Uxts(node, isGroupNode));
			}
			SetGroupNodeFlag((ox5h.lx4U)node, isGroupNode);
		}

		internal ExXi CreateGroupNodeUndoUnit(INode node, bool isGroupNode)
		{
			if (!(node is ox5h.lx4U item))
			{
				throw new ArgumentException("Node is in this graph", "node");
			}
			return new GroupStateUndoUnit(this, item, isGroupNode);
		}

		/// <summary>
		/// Writes the flag with no checks and no undo recording. MoveNode and GroupStateUndoUnit
		/// call this instead of MakeGroupNode.
		/// </summary>
		private void SetGroupNodeFlag(ox5h.lx4U node, bool isGroupNode)
		{
			bool oldValue = node.fx4I.n3GB;
			node.fx4I.n3GB = isGroupNode;
			OnIsGroupNodeChanged(node, ToNode(node.fx4I.G3Ge), oldValue);
		}

		/// <summary>
		/// A null parent means the root. The caller's info goes through AddToParent and may place
		/// the node before a remembered sibling.
		/// </summary>
		internal void AddNode(INode parent, INode node, ox5h.i3G3 info)
		{
			AddToParent((parent != null) ? ((ox5h.lx4U)parent) : root, (ox5h.lx4U)node, false, info);
		}

		internal void AddGroupNode(INode parent, INode node, ox5h.i3G3 info)
		{
			AddToParent((parent != null) ? ((ox5h.lx4U)parent) : root, (ox5h.lx4U)node, true, info);
		}

		public ox6I Graph
		{
			get
			{
				return graph;
			}
		}

		/// <summary>
		/// Children are lifted through SetParent so that each move is recorded and raises
		/// ParentChanged. RemoveFromHierarchy then finds the node empty. Nodes without fx4I are
		/// ignored.
		/// </summary>
		internal void RemoveNode(INode node)
		{
			ox5h.lx4U item = node as ox5h.lx4U;
			if (item != null && item.fx4I != null)
			{
				INode newParent = ToNode(item.fx4I.G3Ge);
				while (item.fx4I.R3GV != null)
				{
					this.SetParent(item.fx4I.R3GV, newParent);
				}
				RemoveFromHierarchy(item);
			}
		}

		/// <summary>
		/// Looked up again on each access. When it is null, changes are applied without undo units.
		/// </summary>
		internal PxX7 UndoSupport
		{
			get
			{
				return this.graph.Lookup(typeof(PxX7)) as PxX7;
			}
		}

		/// <summary>
		/// An unchanged parent returns before any validation. With undo support, the change is
		/// wrapped in a compound unit that lists the non-null new and old parents. The graph.dxtn
		/// unit is added before MoveNode runs, while the node still sits in its old sibling list.
		/// </summary>
		public virtual void SetParent(INode node, [CanBeNull] INode parent)
		{
			if (node == null)
			{
				throw new ArgumentException("Cannot set parent of root node", "node");
			}

			INode oldParent = GetParent(node);
			if (oldParent == parent)
			{
				return; //nothing to do.
			}

			if (!IsInHierarchy(node))
			{
				throw new ArgumentException("Node not in this graph.", "node");
			}
			if (!IsInHierarchy(parent))
			{
				throw new ArgumentException("Parent not in this graph.", "parent");
			}

			PxX7 undoSupport = UndoSupport;
			if (undoSupport != null)
			{
				List<GxZi> items = new List<GxZi>(2);
				if (parent != null)
				{
					items.Add(parent);
				}
				if (oldParent != null)
				{
					items.Add(oldParent);
				}
				using (undoSupport.j04P<GxZi>(nxTn.d("SetParent.UndoName"), nxTn.d("SetParent.RedoName"), items, null))
				{
					undoSupport.W04E(graph.dxtn(node, oldParent, parent));
					this.MoveNode(node, parent, null);
				}
				return;
			}
			this.MoveNode(node, parent, null);
		}

		/// <summary>
		/// The constructor takes the new parent before the old one, so the arguments are swapped to
		/// match.
		/// </summary>
		internal ExXi CreateParentChangeUndoUnit(INode node, INode oldParent, INode newParent)
		{
			return new ParentChangeUndoUnit(this, node, newParent, oldParent);
		}

		/// <summary>
		/// A null parent means the top level. A non-group parent is promoted through MakeGroupNode,
		/// recording its own undo unit, before graph.mxt8 creates the node as a group.
		/// </summary>
		public virtual INode CreateGroupNode([CanBeNull] INode parent, RectD layout, [Fxfb] Fxkm style, [CanBeNull] object tag)
		{
			if (!IsInHierarchy(parent))
			{
				throw new ArgumentException("Parent not in this graph.", "parent");
			}
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			if (parent != null && !IsGroupNode(parent))
			{
				MakeGroupNode(parent, true);
			}
			return graph.mxt8(layout, style, tag, parent, true);
		}

		/// <summary>
		/// Same checks and promotion as CreateGroupNode; only the false group flag passed to
		/// graph.mxt8 differs.
		/// </summary>
		public virtual INode CreateNode([CanBeNull] INode parent, RectD layout, [Fxfb] Fxkm style, [CanBeNull] object tag)
		{
			if (!IsInHierarchy(parent))
			{
				throw new ArgumentException("Parent not in this graph.", "parent");
			}
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			if (parent != null && !IsGroupNode(parent))
			{
				MakeGroupNode(parent, true);
			}
			return graph.mxt8(layout, style, tag, parent, false);
		}

		/// <summary>
		/// True only while the Control modifier is held, per the event arguments that the canvas
		/// exposes through FxIq. Without a canvas or arguments the answer is false.
		/// </summary>
		internal virtual bool IsReparentRequested(INode node, ex9E context)
		{
			CanvasControl canvas = context.Q0Zo;
			if (canvas != null && canvas.FxIq != null)
			{
				return (GetModifiers(canvas.FxIq) & ModifierKeys.Control) == ModifierKeys.Control;
			}
			return false;
		}

		/// <summary>
		/// Only I3LX and T3y8 arguments supply modifiers here. Any other arguments count as no keys
		/// held.
		/// </summary>
		private static ModifierKeys GetModifiers(EventArgs args)
		{
			if (args is I3LX keyArgs)
			{
				return keyArgs.A3yx();
			}
			if (args is T3y8 mouseArgs)
			{
				return mouseArgs.V3y5();
			}
			return ModifierKeys.None;
		}

		/// <summary>
		/// Duplicates are not prevented. List.Remove in RemoveDetachedNode takes out one occurrence
		/// per call.
		/// </summary>
		internal void AddDetachedNode(INode node)
		{
			detachedNodes.Add(node);
		}

		internal void RemoveDetachedNode(INode node)
		{
			detachedNodes.Remove(node);
		}

		/// <summary>
		/// Returns null for a null or top-level node. Otherwise it creates the entry for the node's
		/// parent on demand and writes d() + 1 back through b().
		/// </summary>
		[CanBeNull]
		internal T3LO AcquireParentEntry([Fxfb] INode node)
		{
			if (node == null)
			{
				return null;
			}
			INode parent = GetParent(node);
			if (parent == null)
			{
				return null;
			}
			T3LO entry;
			if (!parentEntries.TryGetValue(parent, out entry))
			{
				entry = new T3LO(parent, this);
				parentEntries.Add(parent, entry);
			}
			entry.b(entry.d() + 1);
			return entry;
		}

		/// <summary>
		/// Calls O3Li(false) or W3LI depending on release, then lowers the value read by d() by
		/// one. The entry leaves the dictionary only when that value and b() are both zero or
		/// below.
		/// </summary>
		internal void ReleaseParentEntry([Fxfb] T3LO entry, [Fxfb] INode node, bool release)
		{
			if (release)
			{
				entry.O3Li(false);
			}
			else
			{
				entry.W3LI();
			}
			int count = entry.d() - 1;
			entry.b(count);
			if (count <= 0 && entry.b() <= 0)
			{
				parentEntries.Remove(entry.e());
			}
		}

		/// <summary>
		/// Uses the same dictionary as AcquireParentEntry, but keys the entry by the node itself
		/// and raises the value read by b() through a().
		/// </summary>
		internal void AcquireEntry(INode node)
		{
			T3LO entry;
			if (!parentEntries.TryGetValue(node, out entry))
			{
				entry = new T3LO(node, this);
				parentEntries.Add(node, entry);
			}
			entry.a(entry.b() + 1);
		}

		/// <summary>
		/// Unknown nodes are ignored. An entry stays while the value read by d() is still above
		/// zero.
		/// </summary>
		internal void ReleaseEntry(INode node)
		{
			T3LO entry;
			if (parentEntries.TryGetValue(node, out entry))
			{
				int count = entry.b() - 1;
				entry.a(count);
				if (count <= 0 && entry.d() <= 0)
				{
					parentEntries.Remove(entry.e());
				}
			}
		}

		/// <summary>
		/// At construction it captures the parent's version and the size of the detached list, and
		/// every MoveNext checks both. For the root with detached nodes, it yields all linked
		/// children and then the live detached list. For any other case it skips detached nodes.
		/// </summary>
		private sealed class ChildEnumerator : IEnumerator<INode>, IDisposable, IEnumerator
		{
			// Fields
			private readonly NodeHierarchy owner;
			private readonly ox5h.i3G3 parentInfo;
			private ox5h.lx4U current;
			private bool atStart;
			private bool isRoot;
			private readonly int version;
			private readonly HashSet<INode> detached;
			private IEnumerator<INode> detachedEnumerator;

			// Methods
			public ChildEnumerator(ox5h.lx4U parent, NodeHierarchy owner)
			{
				this.owner = owner;
				this.parentInfo = parent.fx4I;
				this.isRoot = parent == owner.root;
				this.version = (parent.fx4I != null) ? parent.fx4I.E3GM : -1;
				atStart = true;
				// A copy, so the set used for skipping stays fixed; the size comparison in
				// MoveNext catches additions or removals.
				detached = new HashSet<INode>(owner.detachedNodes);
			}

			public void Dispose()
			{
				current = null;
				atStart = true;
				if (detachedEnumerator != null)
				{
					detachedEnumerator.Dispose();
				}
			}

			public bool MoveNext()
			{
				if (parentInfo.E3GM != version)
				{
					throw new InvalidOperationException("The collection has been modified.");
				}
				else if (detached.Count != owner.detachedNodes.Count)
				{
					throw new InvalidOperationException("The collection has been modified.");
				}

				ox5h.i3G3 info;
				// In the root branch, linked children are not filtered. Once they run out, or at
				// once when there are none, each call forwards to an enumerator over the live
				// detached list, and Current then reads from it.
				if (isRoot && detached.Count > 0)
				{
					if (atStart)
					{
						current = parentInfo != null ? parentInfo.R3GV : null;
						atStart = false;
						if (current != null)
						{
							return true;
						}
						else if (current == null)
						{
							if (detachedEnumerator == null)
							{
								detachedEnumerator = owner.detachedNodes.GetEnumerator();
							}
							return detachedEnumerator.MoveNext();
						}
					}
					if (!atStart && current != null)
					{
						info = current.fx4I;
						current = info != null ? info.I3G0 : null;
						if (current != null)
						{
							return true;
						}
					}
					if (current == null)
					{
						if (detachedEnumerator == null)
						{
							detachedEnumerator = owner.detachedNodes.GetEnumerator();
						}
						return detachedEnumerator.MoveNext();
					}
					return true;
				}
				else
				{
					// Each step skips detached siblings. After MoveNext has returned false,
					// calling it again throws instead of returning false.
					if (atStart)
					{
						current = this.SkipDetached(parentInfo != null ? parentInfo.R3GV : null);
						atStart = false;
						return current != null;
					}
					else if (current == null)
					{
						throw new InvalidOperationException("The enumerator is past its end.");
					}
					info = current.fx4I;
					current = info != null ? SkipDetached(info.I3G0) : null;
					return current != null;
				}
			}

			/// <summary>
			/// Follows I3G0 past nodes in the detached copy. Returns null when every remaining
			/// sibling is detached.
			/// </summary>
			private ox5h.lx4U SkipDetached(ox5h.lx4U item)
			{
				if (detached.Count > 0)
				{
					while (true)
					{
						if (item == null)
						{
							break;
						}
						if (!detached.Contains(item))
						{
							break;
						}

						item = item.fx4I.I3G0;
					}
				}

				return item;
			}

			/// <summary>
			/// Keeps the captured version, so a list modified before the reset still fails on the
			/// next MoveNext.
			/// </summary>
			public void Reset()
			{
				current = null;
				detachedEnumerator = null;
				atStart = true;
			}

			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			/// <summary>
			/// Returns the linked child while there is one, then the detached enumerator's item.
			/// Throws when neither exists.
			/// </summary>
			public INode Current
			{
				get
				{
					if (current != null)
					{
						return current;
					}
					if (detachedEnumerator == null)
					{
						throw new InvalidOperationException();
					}

					return detachedEnumerator.Current;
				}
			}
		}

		/// <summary>
		/// Both directions call SetGroupNodeFlag, so replaying the unit records nothing new and
		/// skips the children check in MakeGroupNode.
		/// </summary>
		private sealed class GroupStateUndoUnit : HxTD
		{
			private readonly NodeHierarchy hierarchy;
			private readonly ox5h.lx4U node;
			private readonly bool isGroupNode;

			public GroupStateUndoUnit(NodeHierarchy hierarchy, ox5h.lx4U node, bool isGroupNode) : base(nxTn.d((isGroupNode)? "SetIsGroupNode.UndoName" : "SetIsNoGroupNode.UndoName"), nxTn.d((isGroupNode)? "SetIsGroupNode.RedoName" : "SetIsNoGroupNode.RedoName"))
			{
				this.hierarchy = hierarchy;
				this.node = node;
				this.isGroupNode = isGroupNode;
			}

			public override void Undo()
			{
				this.hierarchy.SetGroupNodeFlag(this.node, !this.isGroupNode);
			}

			public override void Redo()
			{
				this.hierarchy.SetGroupNodeFlag(this.node, this.isGroupNode);
			}
		}

		/// <summary>
		/// Until Hierarchy is set, every request goes to the base lookup. After that, a request for
		/// NodeHierarchy returns the assigned hierarchy.
		/// </summary>
		internal class HierarchyLookupDecorator : ExT7
		{
			private NodeHierarchy hierarchy;

			public NodeHierarchy Hierarchy
			{
				set
				{
					hierarchy = value;
				}
			}

			public override object Lookup(object item, Type type)
			{
				if (hierarchy != null)
				{
					if (type == typeof(NodeHierarchy))
					{
						return hierarchy;
					}
				}

				return base.Lookup(item, type);
			}
		}

		/// <summary>
		/// Once a hierarchy is assigned, the item passed to Lookup must be an INode, or the cast
		/// throws.
		/// </summary>
		internal class NodeLookupDecorator : ExT7
		{
			private NodeHierarchy hierarchy;
			private GroupInsetsProvider insetsProvider;

			public NodeHierarchy Hierarchy
			{
				set
				{
					hierarchy = value;
					insetsProvider = new GroupInsetsProvider(value);
				}
			}

			/// <summary>
			/// Each wrapper keeps the base result. Fx5n is wrapped in y3Kg and yxs2 in L38s, and
			/// either becomes null when the base has none. LxsH is wrapped in BxtB only for group
			/// nodes. For P3Gr, the base provider wins, and group nodes fall back to the shared
			/// insets.
			/// </summary>
			public override object Lookup(object item, Type type)
			{
				if (hierarchy == null)
				{
					return base.Lookup(item, type);
				}
				INode node = (INode)item;
				if (type == typeof(Fx5n))
				{
					Fx5n handler = base.Lookup(node, type) as Fx5n;
					if (handler == null)
					{
						return null;
					}
					return new y3Kg(node, handler);
				}

				if (type == typeof(yxs2))
				{
					object result = base.Lookup(node, type);
					if (!(result is yxs2))
					{
						return null;
					}
					return new L38s(this.hierarchy, node, (yxs2)result);
				}

				if (type == typeof(LxsH) && hierarchy.IsGroupNode(node))
				{
					return new BxtB(base.Lookup(node, type) as LxsH, hierarchy.graph);
				}

				if (type == typeof(P3Gr))
				{
					object provider = base.Lookup(node, type);
					if (provider != null)
					{
						return provider;
					}
					if (this.hierarchy.IsGroupNode(node))
					{
						return insetsProvider;
					}
					return null;
				}

				return base.Lookup(node, type);
			}

			/// <summary>
			/// A null context or a missing GraphEditorInputMode counts as false.
			/// </summary>
			private static bool AllowsReparentToNonGroupNodes(ex9E context)
			{
				GraphEditorInputMode inputMode = context != null ? PxaH.TxaJ<GraphEditorInputMode>(context) : null;
				return inputMode != null && inputMode.AllowReparentToNonGroupNodes;
			}

			private class GroupInsetsProvider : P3Gr
			{
				// Fields
				private readonly NodeHierarchy hierarchy;

				// Methods
				public GroupInsetsProvider(NodeHierarchy hierarchy)
				{
					this.hierarchy = hierarchy;
				}

				/// <summary>
				/// The node argument is ignored, so all group nodes share one insets value.
				/// </summary>
				public InsetsD b0e4(INode node)
				{
					return this.hierarchy.groupInsets;
				}
			}

			/// <summary>
			/// Shared state for one drag across all dragged nodes. GetOrCreate publishes the
			/// tracker in the canvas lookup chain, so every ReparentDragHandler started in the same
			/// gesture finds this instance until Detach removes it.
			/// </summary>
			private class DropTargetTracker
			{
				private readonly List<INode> draggedNodes = new List<INode>();
				/// <summary>
				/// Holds only nodes registered from outer drags; these are the nodes UpdateTarget
				/// asks the reparent handler about.
				/// </summary>
				private readonly List<INode> sourceNodes = new List<INode>();
				private SxTo lookupLink;
				private oxTN lookupChain;
				/// <summary>
				/// NaN never compares equal, so after Register or ClearTarget the next UpdateTarget
				/// always hit-tests again.
				/// </summary>
				private double lastX;
				private double lastY;
				private INode currentTarget;
				private ox6I graph;
				private g3GJ reparentHandler;
				/// <summary>
				/// Set only while exactly one node is registered.
				/// </summary>
				private INode singleNode;
				private bool allowNonGroupTargets;

				/// <summary>
				/// The first call records the node and handler. A later call finds reparentHandler
				/// set and clears singleNode, which switches UpdateTarget to the multi-node rules.
				/// For example, registering A and then B leaves singleNode null and keeps the
				/// handler from A's call.
				/// </summary>
				internal void Register(g3GJ handler, INode node, bool isSource)
				{
					this.lastX = double.NaN;
					this.lastY = double.NaN;
					if (this.singleNode != null || this.reparentHandler != null)
					{
						this.singleNode = null;
					}
					else
					{
						this.singleNode = node;
						this.reparentHandler = handler;
					}
					draggedNodes.Add(node);
					if (isSource)
					{
						this.sourceNodes.Add(node);
					}
				}

				internal IList<INode> DraggedNodes
				{
					get
					{
						return this.draggedNodes;
					}
				}

				/// <summary>
				/// Returns null without a canvas. A new tracker is created only when the canvas
				/// lookup has none and a graph is given. It joins the canvas's oxTN chain when one
				/// exists and reads the non-group setting once.
				/// </summary>
				internal static DropTargetTracker GetOrCreate(ex9E context, ox6I graph)
				{
					DropTargetTracker tracker = null;
					CanvasControl canvas = context.Q0Zo;
					if (canvas != null)
					{
						tracker = canvas.Lookup(typeof(DropTargetTracker)) as DropTargetTracker;
						if (tracker == null && graph != null)
						{
							tracker = new DropTargetTracker();
							SxTo link = hx8r.hx8N(typeof(DropTargetTracker), tracker);
							tracker.lookupLink = link;
							tracker.graph = graph;
							oxTN chain = canvas.Lookup(typeof(oxTN)) as oxTN;
							if (chain != null)
							{
								chain.Add(link);
								tracker.lookupChain = chain;
							}
							bool allowNonGroupTargets = AllowsReparentToNonGroupNodes(context);
							tracker.allowNonGroupTargets = allowNonGroupTargets;
						}
					}
					return tracker;
				}

				/// <summary>
				/// Removes the highlight and resets the cached position, so a stale target is not
				/// reused.
				/// </summary>
				internal void ClearTarget(ex9E context)
				{
					INode target = this.currentTarget;
					if (target != null)
					{
						t3G1<GxZi> highlights = context.Lookup(typeof(t3G1<GxZi>)) as t3G1<GxZi>;
						if (highlights != null)
						{
							highlights.d0Ow(target);
						}

						this.currentTarget = null;
						this.lastX = double.NaN;
						this.lastY = double.NaN;
					}
				}

				/// <summary>
				/// The same position, a missing canvas or a missing highlight manager all return
				/// the cached target. Otherwise the first acceptable hit at location becomes the
				/// target.
				/// </summary>
				public INode UpdateTarget(ex9E context, PointD location)
				{
					if (this.lastX == location.X && this.lastY == location.Y)
					{
						return this.currentTarget;
					}
					if (context.Q0Zo == null)
					{
						return this.currentTarget;
					}
					t3G1<GxZi> highlights = context.Lookup(typeof(t3G1<GxZi>)) as t3G1<GxZi>;
					if (highlights == null)
					{
						return this.currentTarget;
					}

					G3Gs<INode> hitTester = context.Lookup(typeof(G3Gs<INode>)) as G3Gs<INode>;
					bool reparentQueried = false;
					INode target = null;
					if (hitTester != null)
					{
						o3Ps filter = null;
						ox6I viewGraph = context.Q0Zo.Lookup(typeof(ox6I)) as ox6I;
						if (viewGraph != null)
						{
							filter = PxaH.TxaJ<o3Ps>(viewGraph);
						}

						this.lastX = location.X;
						this.lastY = location.Y;
						IEnumerator<INode> hits = hitTester.d0Ox(context, new PointD(this.lastX, this.lastY)).GetEnumerator();
						while (hits.MoveNext())
						{
							INode candidate = hits.Current;
							if (candidate == this.singleNode)
							{
								continue;
							}

							// Non-group candidates pass only when the input mode allows them, or
							// when z0jh on the filter's underlying graph accepts the node mapped
							// by s0C1.
							if (!this.allowNonGroupTargets && !this.graph.z0jh(candidate))
							{
								if (filter == null || !filter.b0C9.Q3g8.z0jh(filter.s0C1<INode>(candidate)))
								{
									continue;
								}
							}

							// With one dragged node, only the handler's c0qY decides; the
							// dragged-node check below is not applied.
							if (this.reparentHandler != null && this.singleNode != null)
							{
								reparentQueried = true;
								if (!this.reparentHandler.c0qY(context, this.singleNode, candidate))
								{
									continue;
								}
								target = candidate;
								break;
							}

							// With several nodes, dragged ones are skipped. Without a handler the
							// first remaining candidate wins; with one, a candidate wins once c0qY
							// accepts it for any source node.
							if (draggedNodes.Contains(candidate))
							{
								continue;
							}

							if (this.reparentHandler == null)
							{
								target = candidate;
								break;
							}

							bool accepted = false;
							foreach (INode source in this.sourceNodes)
							{
								reparentQueried = true;
								if (this.reparentHandler.c0qY(context, source, candidate))
								{
									accepted = true;
									break;
								}
							}
							if (accepted)
							{
								target = candidate;
								break;
							}
						}
					}

					// On a change, the old highlight is removed before the new one is added.
					if (target != this.currentTarget)
					{
						if (this.currentTarget != null)
						{
							highlights.d0Ow(this.currentTarget);
						}
						if (target != null)
						{
							highlights.y0Oc(target);
						}
						this.currentTarget = target;
					}

					// If no candidate reached the handler, c0qY is still called with a null
					// target, once for the single node or once per source node.
					if (target == null && !reparentQueried && this.reparentHandler != null)
					{
						if (this.singleNode != null)
						{
							this.reparentHandler.c0qY(context, this.singleNode, null);
						}
						else
						{
							foreach (INode source in this.sourceNodes)
							{
								this.reparentHandler.c0qY(context, source, null);
							}
						}
					}

					return this.currentTarget;
				}

				/// <summary>
				/// A second call does nothing, because both references are cleared.
				/// </summary>
				public void Detach()
				{
					if (lookupLink != null && lookupChain != null)
					{
						lookupChain.Remove(lookupLink);
						lookupChain = null;
						lookupLink = null;
					}
				}
			}

			/// <summary>
			/// Wraps a node's drag handler and adds reparenting. During the drag it reports a
			/// preview parent to reparentSupport. When the drag ends it picks the new parent and
			/// applies it after the wrapped handler has finished or cancelled. Only the outermost
			/// handler in a nested drag reparents.
			/// </summary>
			internal class ReparentDragHandler : Fx5n, Gx5F
			{
				private readonly ox6I graph;
				private readonly INode node;
				private readonly Fx5n wrappedHandler;
				private readonly y3Kg reparentSupport;
				/// <summary>
				/// The parent at drag start. It is reported again whenever reparenting switches off
				/// or the drag ends.
				/// </summary>
				private INode originalParent;
				private bool isOuterDrag;
				/// <summary>
				/// Tracks whether r3K0 has been called without a matching d3Ke on reparentSupport.
				/// </summary>
				private bool reparentActive;
				private g3GJ reparentHandler;
				private DropTargetTracker tracker;
				/// <summary>
				/// UpdateParent compares against this and calls i0O3 only when the value changes.
				/// </summary>
				private INode currentParent;

				// Methods
				public ReparentDragHandler(ox6I graph, INode node, Fx5n wrappedHandler, y3Kg reparentSupport)
				{
					this.graph = graph;
					this.node = node;
					this.wrappedHandler = wrappedHandler;
					this.reparentSupport = reparentSupport;
				}

				public jxy3 Location
				{
					get
					{
						return this.wrappedHandler.Location;
					}
				}

				public void InitializeDrag(ex9E context)
				{
					// The drag is outer when no NestedDragContext appears in the lookup.
					// Registration comes first so the shared tracker knows this node before any
					// target is searched.
					this.isOuterDrag = context.Lookup(typeof(NestedDragContext)) == null;
					this.reparentHandler = context.Lookup(typeof(g3GJ)) as g3GJ;
					this.tracker = DropTargetTracker.GetOrCreate(context, this.graph);
					if (this.tracker != null && this.reparentHandler != null)
					{
						this.tracker.Register(this.reparentHandler, this.node, this.isOuterDrag);
					}

					this.originalParent = this.graph.X0jD(this.node);
					this.currentParent = this.originalParent;
					bool shouldReparent = this.ShouldReparent(context);
					if (this.originalParent != null && shouldReparent)
					{
						this.reparentActive = true;
						this.reparentSupport.r3K0(this.node);
					}
					else
					{
						this.reparentActive = false;
					}

					if (shouldReparent)
					{
						this.UpdateParent(context, null);
					}

					// An outer drag passes a NestedDragContext to the wrapped handler, so any
					// ReparentDragHandler reached through it counts as inner.
					if (this.isOuterDrag)
					{
						this.wrappedHandler.InitializeDrag(new NestedDragContext(context));
						return;
					}
					this.wrappedHandler.InitializeDrag(context);
				}

				private void UpdateParent(ex9E context, INode parent)
				{
					if (parent != this.currentParent)
					{
						this.currentParent = parent;
						this.reparentSupport.i0O3(context, this.node, parent);
					}
				}

				/// <summary>
				/// Inner drags never reparent. With a g3GJ handler, G0qF and U0qh must both agree;
				/// without one, reparentSupport.g3KS decides. It is called again on every move, so
				/// the answer can change during a drag.
				/// </summary>
				private bool ShouldReparent(ex9E context)
				{
					if (!this.isOuterDrag)
					{
						return false;
					}
					if (this.reparentHandler != null)
					{
						if (!this.reparentHandler.G0qF(context, this.node))
						{
							return false;
						}
						return this.reparentHandler.U0qh(context, this.node);
					}
					return this.reparentSupport.g3KS(context, this.node);
				}

				/// <summary>
				/// While reparenting applies, the tracker's target under WxI7 becomes the preview
				/// parent, or null without a tracker or canvas. When reparenting stops applying in
				/// an outer drag, the original parent is restored and the highlight cleared. The
				/// wrapped handler moves the node in every case.
				/// </summary>
				public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
				{
					if (ShouldReparent(context))
					{
						if (!this.reparentActive && this.originalParent != null)
						{
							this.reparentActive = true;
							this.reparentSupport.r3K0(this.node);
						}

						if (this.tracker != null && context.Q0Zo != null)
						{
							PointD location = context.Q0Zo.WxI7;
							this.UpdateParent(context, this.tracker.UpdateTarget(context, location));
						}
						else
						{
							this.UpdateParent(context, null);
						}
					}
					else if (this.isOuterDrag)
					{
						if (this.reparentActive)
						{
							this.reparentActive = false;
							this.reparentSupport.d3Ke(this.node);
						}
						this.UpdateParent(context, this.originalParent);
						if (this.tracker != null)
						{
							this.tracker.ClearTarget(context);
						}
					}
					this.wrappedHandler.HandleMove(context, originalLocation, newLocation);
				}

				/// <summary>
				/// The wrapped handler cancels first. Then the preview is unwound, the original
				/// parent reported again and the tracker detached.
				/// </summary>
				public void CancelDrag(ex9E context, PointD originalLocation)
				{
					this.wrappedHandler.CancelDrag(context, originalLocation);
					if (this.reparentActive)
					{
						this.reparentSupport.d3Ke(this.node);
						this.reparentActive = false;
					}
					this.UpdateParent(context, this.originalParent);
					if (this.tracker != null)
					{
						this.tracker.ClearTarget(context);
						this.tracker.Detach();
						this.tracker = null;
					}
					this.reparentHandler = null;
				}

				public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
				{
					IList<INode> draggedNodes;
					if (this.tracker != null)
					{
						draggedNodes = this.tracker.DraggedNodes;
					}
					else
					{
						draggedNodes = null;
					}
					INode movedNode = this.node;
					ox6I targetGraph = this.graph;
					ox6I contextGraph = context.Lookup(typeof(ox6I)) as ox6I;
					if (contextGraph != null)
					{
						targetGraph = contextGraph;
					}
					bool reparent = false;
					bool cancel = false;
					INode newParent = null;

					// Skipped when the original parent is itself being dragged. The first
					// acceptable hit becomes the new parent. If no target is accepted while
					// reparenting was active, a null parent is tried: c0qY refusing it cancels the
					// drag, otherwise the node goes to the top level.
					if (draggedNodes == null || !draggedNodes.Contains(this.originalParent))
					{
						if (context.Q0Zo != null && this.ShouldReparent(context))
						{
							IEnumerator<GxZi> hits = null;
							G3Gs<INode> hitTester = context.Lookup(typeof(G3Gs<INode>)) as G3Gs<INode>;
							PointD location = context.Q0Zo.WxI7;
							if (hitTester != null)
							{
								hits = new B38r<INode, GxZi>(hitTester.d0Ox(context, location).GetEnumerator());
							}
							// The typed node hit tester is preferred and O3K4 is the fallback.
							// Hits that are not nodes are ignored.
							if (hits == null)
							{
								O3K4 itemHitTester = context.Lookup(typeof(O3K4)) as O3K4;
								if (itemHitTester != null)
								{
									hits = itemHitTester.q0OZ(location).GetEnumerator();
								}
							}
							o3Ps filter = contextGraph != null ? PxaH.TxaJ<o3Ps>(contextGraph) : null;
							if (hits != null)
							{
								bool allowNonGroupTargets = AllowsReparentToNonGroupNodes(context);
								while (hits.MoveNext())
								{
									if (!(hits.Current is INode candidate))
									{
										continue;
									}

									// A candidate must be a group, or any node when non-group
									// targets are allowed, or a group in the filter's underlying
									// graph. It also must not be the moved node, must not satisfy
									// Sxz4 with the moved node, must not be dragged, and must pass
									// c0qY.
									bool isGroupNode = this.graph.z0jh(candidate);
									bool isNonGroupTarget = !isGroupNode && allowNonGroupTargets;
									bool isFilteredGroup = !isGroupNode && filter != null && filter.b0C9.Q3g8.z0jh(filter.s0C1<INode>(candidate));
									if (candidate == movedNode)
									{
										continue;
									}
									if (!(isGroupNode || isNonGroupTarget || isFilteredGroup))
									{
										continue;
									}
									if (zxzq.yxzO(this.graph).Sxz4(candidate, movedNode))
									{
										continue;
									}
									if (draggedNodes != null && draggedNodes.Contains(candidate))
									{
										continue;
									}
									if (this.reparentHandler != null && !this.reparentHandler.c0qY(context, movedNode, candidate))
									{
										continue;
									}

									reparent = true;
									newParent = candidate;
									// A target that is a group only in the filter's underlying
									// graph sets cancel, so the wrapped handler gets CancelDrag,
									// but the reparent still happens.
									if (isFilteredGroup)
									{
										cancel = true;
									}
									break;
								}
							}
						}

						if (this.reparentActive && !reparent)
						{
							if (this.reparentHandler != null && !this.reparentHandler.c0qY(context, movedNode, null))
							{
								cancel = true;
							}
							else
							{
								reparent = true;
								newParent = null;
							}
						}
					}

					// The wrapped handler completes before any parent change is applied.
					if (cancel)
					{
						this.wrappedHandler.CancelDrag(context, originalLocation);
					}
					else
					{
						this.wrappedHandler.DragFinished(context, originalLocation, newLocation);
					}

					if (this.tracker != null)
					{
						this.tracker.ClearTarget(context);
						this.tracker.Detach();
						this.tracker = null;
					}

					if (this.reparentActive)
					{
						this.reparentSupport.d3Ke(movedNode);
					}
					this.UpdateParent(context, this.originalParent);

					// Uses w0qt with a handler, otherwise zxzq.Exzv on the context's graph when
					// one is found. If the new parent equals the original one, reporting null and
					// then that parent forces a fresh i0O3 call, because UpdateParent ignores
					// unchanged values.
					if (reparent)
					{
						if (this.reparentHandler != null)
						{
							this.reparentHandler.w0qt(context, movedNode, newParent);
						}
						else
						{
							zxzq.Exzv(targetGraph, context, movedNode, newParent);
						}
						if (newParent == this.originalParent)
						{
							this.UpdateParent(context, null);
							this.UpdateParent(context, newParent);
						}
					}

					this.reparentActive = false;
					this.reparentHandler = null;
				}

				/// <summary>
				/// Forwards every member to the wrapped context. Looking up its own type returns
				/// itself, which is how a handler detects that it is inner.
				/// </summary>
				private sealed class NestedDragContext : ex9E, rxOl, VxaX
				{
					private readonly ex9E inner;

					public NestedDragContext(ex9E inner)
					{
						this.inner = inner;
					}

					public object Lookup(Type type)
					{
						if (type == typeof(NestedDragContext))
						{
							return this;
						}

						return this.inner.Lookup(type);
					}

					double ex9E.B0Zl
					{
						get
						{
							return this.inner.B0Zl;
						}
					}

					double ex9E.R0Zr
					{
						get
						{
							return this.inner.R0Zr;
						}
					}

					CanvasControl ex9E.Q0Zo
					{
						get
						{
							return this.inner.Q0Zo;
						}
					}

					qx6N ex9E.C0yJ
					{
						get
						{
							return this.inner.C0yJ;
						}
					}
				}
			}

			/// <summary>
			/// Drags a group node together with its children's handlers and the bends of their
			/// edges. It also acts as the context given to the child handlers, so a nested
			/// GroupDragHandler finds the enclosing one through Lookup and passes on bends lying
			/// outside its own group.
			/// </summary>
			internal class GroupDragHandler : Fx5n, Gx5F, ex9E, rxOl, VxaX
			{
				private readonly ox6I graph;
				private readonly INode groupNode;
				private readonly Fx5n wrappedHandler;
				private readonly v386<GxZi> nodeHandlers;
				private readonly v386<WxLX> bendHandlers;
				private ex9E dragContext;
				/// <summary>
				/// Non-null only during InitializeDrag; CollectBend drops bends at any other time.
				/// </summary>
				private J3Mk<WxLX> collectedBends;
				private GroupDragHandler outerHandler;

				public GroupDragHandler(ox6I graph, INode groupNode, Fx5n wrappedHandler)
				{
					this.graph = graph;
					this.groupNode = groupNode;
					this.wrappedHandler = wrappedHandler;
					nodeHandlers = new v386<GxZi>();
					bendHandlers = new v386<WxLX>();
				}

				/// <summary>
				/// Each edge at a child that has its own Fx5n is visited once, even when it joins
				/// two children, and its bends are collected. Children without an Fx5n are not
				/// added, and the bends of their edges are not collected. The group's wrapped
				/// handler is added last.
				/// </summary>
				private void CollectHandlers()
				{
					this.bendHandlers.b();
					this.nodeHandlers.b();
					J3Mk<txO9> visitedEdges = new J3Mk<txO9>();
					if (this.graph.j0jn(this.groupNode).Count > 0)
					{
						foreach (INode child in this.graph.j0jn(this.groupNode))
						{
							if (child.Lookup(typeof(Fx5n)) is Fx5n childHandler)
							{
								foreach (txO9 edge in this.graph.D0lF(child, Hxv2.All))
								{
									if (visitedEdges.Contains(edge))
									{
										continue;
									}
									visitedEdges.Add(edge);
									foreach (WxLX bend in edge.Bends)
									{
										this.CollectBend(bend);
									}
								}
								this.nodeHandlers.Q38v(child, childHandler);
							}
						}
					}
					this.nodeHandlers.Q38v(this.groupNode, this.wrappedHandler);
				}

				/// <summary>
				/// Keeps bends inside this group and hands the rest to the enclosing handler.
				/// Inside is judged by the group's N38m hit test when it has one, otherwise by its
				/// layout bounds with zero tolerance. With no enclosing handler, outside bends are
				/// not moved here.
				/// </summary>
				private void AssignBends(ex9E context, ICollection<WxLX> bends)
				{
					if (bends.Count == 0)
					{
						return;
					}
					N38m hitTest = PxaH.TxaJ<N38m>(this.groupNode);
					if (hitTest != null)
					{
						foreach (WxLX bend in bends)
						{
							if (hitTest.BSo8(context, bend))
							{
								this.bendHandlers.a(bend, bend);
							}
							else if (this.outerHandler != null)
							{
								this.outerHandler.CollectBend(bend);
							}
						}
						return;
					}
					RectD bounds = mxor.cxoI(this.groupNode.Layout);
					foreach (WxLX bend in bends)
					{
						if (bounds.ExrU(cxou.Ux5E(bend.Location), 0.0))
						{
							this.bendHandlers.a(bend, bend);
						}
						else if (this.outerHandler != null)
						{
							this.outerHandler.CollectBend(bend);
						}
					}
				}

				public jxy3 Location
				{
					get
					{
						return this.wrappedHandler.Location;
					}
				}

				/// <summary>
				/// collectedBends must exist before nodeHandlers.InitializeDrag(this), because
				/// nested group handlers push their outside bends into it during that call. Only
				/// afterwards are the bends split and the bend handlers initialized.
				/// </summary>
				public void InitializeDrag(ex9E context)
				{
					GroupDragHandler outer = context.Lookup(typeof(GroupDragHandler)) as GroupDragHandler;
					this.dragContext = context;
					this.collectedBends = new J3Mk<WxLX>();
					this.outerHandler = outer;
					this.CollectHandlers();
					this.nodeHandlers.InitializeDrag(this);
					this.AssignBends(context, this.collectedBends);
					this.bendHandlers.InitializeDrag(context);
					this.collectedBends = null;
				}

				/// <summary>
				/// Node handlers get the stored drag context, or this handler when none is stored;
				/// bend handlers always get the caller's context.
				/// </summary>
				public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
				{
					this.nodeHandlers.HandleMove(this.dragContext ?? this, originalLocation, newLocation);
					this.bendHandlers.HandleMove(context, originalLocation, newLocation);
				}

				public void CancelDrag(ex9E context, PointD originalLocation)
				{
					this.nodeHandlers.CancelDrag(this.dragContext ?? this, originalLocation);
					this.bendHandlers.CancelDrag(context, originalLocation);
					this.dragContext = null;
				}

				public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
				{
					this.nodeHandlers.DragFinished(this.dragContext ?? this, originalLocation, newLocation);
					this.bendHandlers.DragFinished(context, originalLocation, newLocation);
					this.dragContext = null;
				}

				/// <summary>
				/// Answers its own type so nested group handlers can find it. Every other type goes
				/// to the stored context, or gets null when there is none.
				/// </summary>
				object VxaX.Lookup(Type type)
				{
					if (type == typeof(GroupDragHandler))
					{
						return this;
					}
					if (this.dragContext != null)
					{
						return this.dragContext.Lookup(type);
					}
					return null;
				}

				private void CollectBend(WxLX bend)
				{
					if (this.collectedBends != null)
					{
						this.collectedBends.Add(bend);
					}
				}

				/// <summary>
				/// Without a stored context these properties fall back to fixed values of 1.0 and
				/// 3.0, or null for the canvas and C0yJ.
				/// </summary>
				double ex9E.B0Zl
				{
					get
					{
						return (this.dragContext != null) ? this.dragContext.B0Zl : 1.0;
					}
				}

				double ex9E.R0Zr
				{
					get
					{
						return (this.dragContext != null) ? this.dragContext.R0Zr : 3.0;
					}
				}

				CanvasControl ex9E.Q0Zo
				{
					get
					{
						return (this.dragContext != null) ? this.dragContext.Q0Zo : null;
					}
				}

				qx6N ex9E.C0yJ
				{
					get
					{
						return (this.dragContext != null) ? this.dragContext.C0yJ : null;
					}
				}
			}
		}

		/// <summary>
		/// Remembers whether the new parent was already a group and which sibling followed the
		/// node, so Undo can restore the old position and demote a parent the move had promoted.
		/// </summary>
		private sealed class ParentChangeUndoUnit : HxTD
		{
			private readonly NodeHierarchy hierarchy;
			private readonly INode node;
			private INode newParent;
			private INode oldParent;
			private INode nextSibling;
			private readonly bool wasGroupNode;

			public ParentChangeUndoUnit(NodeHierarchy hierarchy, INode node, INode newParent, INode oldParent) : base(nxTn.d("SetParent.UndoName"), nxTn.d("SetParent.RedoName"))
			{
				// Read before the move. A null parent is the root and reads as a group, so Undo
				// never demotes it.
				wasGroupNode = hierarchy.IsGroupNode(newParent);
				this.hierarchy = hierarchy;
				this.node = node;
				this.newParent = newParent;
				this.oldParent = oldParent;
				this.StoreNextSibling();
			}

			/// <summary>
			/// Called at construction and again before each Redo. A null result means the node was
			/// last in its list.
			/// </summary>
			public void StoreNextSibling()
			{
				ox5h.lx4U item = this.node as ox5h.lx4U;
				if (item != null)
				{
					if (item.fx4I != null)
					{
						this.nextSibling = item.fx4I.I3G0;
					}
				}
			}

			/// <summary>
			/// A null saved sibling appends the node, as MoveNode does with any null nextSibling.
			/// The sibling is cleared because Redo captures a new one.
			/// </summary>
			public override void Undo()
			{
				this.hierarchy.MoveNode(this.node, this.oldParent, this.nextSibling);
				if (!this.wasGroupNode)
				{
					this.hierarchy.MakeGroupNode(this.newParent, false);
				}
				this.nextSibling = null;
			}

			public override void Redo()
			{
				this.StoreNextSibling();
				this.hierarchy.MoveNode(this.node, this.newParent, null);
			}

			/// <summary>
			/// Both overrides answer false for every unit passed in.
			/// </summary>
			public override bool u05z(ExXi unit)
			{
				return false;
			}

			public override bool H04W(ExXi unit)
			{
				return false;
			}
		}

		/// <summary>
		/// Keeps only the parent, so Count and the indexer read the current links on every access.
		/// </summary>
		private class ChildList : IListEnumerable<INode>, IEnumerable<INode>, IEnumerable
		{
			private readonly ox5h.lx4U parent;
			private NodeHierarchy hierarchy;

			public ChildList(NodeHierarchy hierarchy, ox5h.lx4U parent)
			{
				this.hierarchy = hierarchy;
				this.parent = parent;
			}

			/// <summary>
			/// For the root with detached nodes, the linked children are walked with
			/// F3LL&lt;INode&gt;.h3Ly as the exclusion set and paired with the detached list
			/// through i3L9. For other parents, detached nodes are excluded.
			/// </summary>
			IEnumerator<INode> IEnumerable<INode>.GetEnumerator()
			{
				if (parent == hierarchy.root && hierarchy.detachedNodes.Count > 0)
				{
					return new i3L9<INode, INode, INode>(new SiblingEnumerator(parent.fx4I.R3GV, F3LL<INode>.h3Ly), hierarchy.detachedNodes.GetEnumerator());
				}
				return new SiblingEnumerator(this.parent.fx4I.R3GV, hierarchy.detachedNodes);
			}

			public IEnumerator GetEnumerator()
			{
				return ((IEnumerable<INode>)this).GetEnumerator();
			}

			/// <summary>
			/// For the root, detached nodes are added to the stored count. For other parents, each
			/// detached node whose G3Ge is this parent is subtracted, stopping at zero. For
			/// example, 4 linked children with one detached give 3.
			/// </summary>
			public int Count
			{
				get
				{
					int count = this.parent.fx4I.K3Gb;
					if (this.parent == hierarchy.root)
					{
						return count + hierarchy.detachedNodes.Count;
					}
					if (count == 0)
					{
						return 0;
					}
					else if (hierarchy.detachedNodes.Count > 0)
					{
						foreach (INode node in hierarchy.detachedNodes)
						{
							if (node is ox5h.lx4U item && item.fx4I != null && item.fx4I.G3Ge == this.parent)
							{
								count--;
							}
							if (count == 0)
							{
								break;
							}
						}
					}
					return count;
				}
			}

			/// <summary>
			/// Walks i + 1 steps from a new enumerator, so access takes time linear in i.
			/// </summary>
			public INode this[int i]
			{
				get
				{
					if (i >= this.Count)
					{
						throw new ArgumentOutOfRangeException("i", "Index is out of range.");
					}
					IEnumerator<INode> enumerator = ((IEnumerable<INode>)this).GetEnumerator();
					int index = 0;
					while (index <= i)
					{
						enumerator.MoveNext();
						index++;
					}
					return enumerator.Current;
				}
			}
		}

		/// <summary>
		/// Has no version check, so changes made during enumeration show up as they happen.
		/// </summary>
		private class SiblingEnumerator : IEnumerator<INode>, IDisposable, IEnumerator
		{
			private ICollection<INode> excluded;
			private readonly ox5h.lx4U first;
			private ox5h.lx4U current;
			private bool beforeFirst;

			public SiblingEnumerator(ox5h.lx4U first, ICollection<INode> excluded)
			{
				this.first = first;
				this.excluded = excluded;
				this.Reset();
			}

			public INode Current
			{
				get
				{
					return current;
				}
			}

			public void Dispose()
			{
				current = null;
			}

			/// <summary>
			/// Reset has already found the first node, so the first call only reports whether it
			/// exists. Later calls step to the next node not excluded, and once current is null
			/// every call returns false.
			/// </summary>
			public bool MoveNext()
			{
				if (!beforeFirst)
				{
					if (current != null)
					{
						current = SkipExcluded(current.fx4I.I3G0);
						return current != null;
					}
					return false;
				}
				beforeFirst = false;
				return current != null;
			}

			private ox5h.lx4U SkipExcluded(ox5h.lx4U item)
			{
				if (excluded.Count > 0)
				{
					while (true)
					{
						if (item == null)
						{
							break;
						}
						if (!excluded.Contains(item))
						{
							break;
						}

						item = item.fx4I.I3G0;
					}
					return item;
				}
				return item;
			}

			/// <summary>
			/// The constructor also runs this, so the search for the first non-excluded node
			/// happens before any MoveNext.
			/// </summary>
			public void Reset()
			{
				this.current = SkipExcluded(this.first);
				this.beforeFirst = true;
			}

			object IEnumerator.Current
			{
				get
				{
					return current;
				}
			}
		}
	}
}
