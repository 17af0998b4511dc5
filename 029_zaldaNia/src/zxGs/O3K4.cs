/*
 * Maps the items of a graph (nodes, edges, ports and labels) to canvas objects through six item
 * managers, and decides which group of the canvas scene each visual goes into. Placement comes
 * from four strategies: a node strategy chosen by the nesting policy, plus edge, port and label
 * strategies. Each strategy keeps two-way maps between items and the per-item groups it creates,
 * and listens to graph events. Setting a graph attaches the managers to it. Changing any policy
 * discards the strategies and reinstalls every item so the new placement applies. Z-order
 * operations move canvas objects within their own parent group, and hit tests and comparisons
 * translate canvas objects back to items.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs {
	// Manages the canvas objects that display the items of a graph, their nesting and their z-order.
	public class O3K4 {
		#region Fields

		/// <summary>
		/// Each manager stays null until its property first reads it. Nodes, edges, ports and the
		/// three label kinds each have their own manager, and the label managers are told apart by
		/// the kind of the label's owner.
		/// </summary>
		private qg1c<zaldaNia.Graph.INode> nodeManager;
		private qg1c<txO9> edgeManager;
		private qg1c<YxZ2> portManager;
		private qg1c<sxyv> edgeLabelManager;
		private qg1c<sxyv> nodeLabelManager;
		private qg1c<sxyv> portLabelManager;
		private zaldaNia.Controls.CanvasControl canvasControl;
		/// <summary>
		/// This is the root under which all layer groups are created. When none is given, it is
		/// built from the canvas on first use, and contentGroupProvided decides whether H0OP keeps
		/// it.
		/// </summary>
		private uVeZ contentGroup;
		private GroupingStrategy nodeStrategy;
		private EdgeStrategy edgeStrategy;
		private PortStrategy portStrategy;
		private LabelStrategy labelStrategy;
		/// <summary>
		/// EdgeStrategy sets this to true when an edge has an end that Xx6i cannot resolve to a
		/// node. From then on, UpdateVisuals also walks edges that are linked through edge ports.
		/// </summary>
		private bool hasEdgeToEdgeConnections;
		/// <summary>
		/// These layer groups are created lazily and cleared by RemoveGroups. CreateOrderedGroup
		/// stacks them bottom to top as group nodes, edges, nodes, ports, edge labels, node labels,
		/// port labels.
		/// </summary>
		private uVeZ groupNodeGroup;
		private uVeZ nodeGroup;
		private uVeZ edgeGroup;
		private uVeZ edgeLabelGroup;
		private uVeZ nodeLabelGroup;
		private uVeZ portGroup;
		private uVeZ portLabelGroup;
		private ox6I graph;
		private readonly ItemComparer comparer;
		/// <summary>
		/// GetNodeStrategy reads this to choose the node strategy. The constructor sets it to
		/// NodesAndEdges.
		/// </summary>
		private tgAh nestingPolicy;
		/// <summary>
		/// When true, strategies store the item as the UserObject of each per-item group they
		/// create afterwards.
		/// </summary>
		private bool assignUserObjects;
		private bool contentGroupProvided;
		/// <summary>
		/// With AtOwner, a strategy reserves child slots for ports or labels inside their owner's
		/// group. With SeparateLayer, they go into the shared layer group of their kind.
		/// </summary>
		private KgAO nodeLabelLayerPolicy = KgAO.SeparateLayer;
		private KgAO edgeLabelLayerPolicy = KgAO.SeparateLayer;
		private KgAO portLabelLayerPolicy = KgAO.SeparateLayer;
		private vgAN portLayerPolicy = vgAN.SeparateLayer;

		#endregion

		/// <summary>
		/// Both arguments may be null. The canvas can be supplied later through X0OW, and a missing
		/// content group is created from the canvas when first needed. No graph is set yet, so the
		/// f3jq call only records the policy.
		/// </summary>
		public O3K4([CanBeNull] zaldaNia.Controls.CanvasControl canvasControl = null, [CanBeNull] uVeZ contentGroup = null) {
			this.canvasControl = canvasControl;
			hasEdgeToEdgeConnections = false;
			comparer = new ItemComparer(this);
			f3jq(tgAh.NodesAndEdges);
			this.contentGroup = contentGroup;
			contentGroupProvided = contentGroup != null;
		}

		#region Item Managers

		/// <summary>
		/// This is the overridable factory for the node manager. The returned manager asks callback
		/// for the group of each node visual, and it needs Manager for its own placement check in
		/// UpdateGroup.
		/// </summary>
		[Fxfb] protected virtual qg1c<zaldaNia.Graph.INode> M0Og([Fxfb] TV0D descriptor, [Fxfb] Func<zaldaNia.Graph.INode, uVeZ> callback) {
			CallbackItemManager<zaldaNia.Graph.INode> itemManager = new CallbackItemManager<zaldaNia.Graph.INode> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// The node manager is created on first access with descriptor N38d and the node overload
		/// of D0Oo as its group callback.
		/// </summary>
		[Fxfb] public qg1c<zaldaNia.Graph.INode> K3K2 {
			get {
				if (nodeManager == null) {
					nodeManager = M0Og(N38d, D0Oo);
				}
				return nodeManager;
			}
		}

		/// <summary>
		/// This follows the same pattern as M0Og, for edges.
		/// </summary>
		[Fxfb] protected virtual qg1c<txO9> F0OS([Fxfb] TV0D descriptor, [Fxfb] Func<txO9, uVeZ> callback) {
			CallbackItemManager<txO9> itemManager = new CallbackItemManager<txO9> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// The edge manager is created lazily with descriptor e38L. Its callback routes to the edge
		/// strategy.
		/// </summary>
		[Fxfb] public qg1c<txO9> h3KJ {
			get {
				if (edgeManager == null) {
					edgeManager = F0OS(e38L, D0Oo);
				}
				return edgeManager;
			}
		}

		/// <summary>
		/// This follows the same pattern as M0Og, for ports.
		/// </summary>
		[Fxfb] protected virtual qg1c<YxZ2> Y0O0([Fxfb] TV0D descriptor, [Fxfb] Func<YxZ2, uVeZ> callback) {
			CallbackItemManager<YxZ2> itemManager = new CallbackItemManager<YxZ2> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// The port manager is created lazily with descriptor d38y.
		/// </summary>
		[Fxfb] public qg1c<YxZ2> b3Kk {
			get {
				if (portManager == null) {
					portManager = Y0O0(d38y, D0Oo);
				}
				return portManager;
			}
		}

		/// <summary>
		/// This is the factory for the edge label manager.
		/// </summary>
		[Fxfb] protected virtual qg1c<sxyv> n0Oe([Fxfb] TV0D descriptor, [Fxfb] Func<sxyv, uVeZ> callback) {
			CallbackItemManager<sxyv> itemManager = new CallbackItemManager<sxyv> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// Edge labels start with the shared label descriptor X38Z.
		/// </summary>
		[Fxfb] public qg1c<sxyv> G3KT {
			get {
				if (edgeLabelManager == null) {
					edgeLabelManager = n0Oe(X38Z, D0Oo);
				}
				return edgeLabelManager;
			}
		}

		/// <summary>
		/// This is the factory for the node label manager.
		/// </summary>
		[Fxfb] protected virtual qg1c<sxyv> E0OM([Fxfb] TV0D descriptor, [Fxfb] Func<sxyv, uVeZ> callback) {
			CallbackItemManager<sxyv> itemManager = new CallbackItemManager<sxyv> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// Node labels also start with X38Z. They are kept in a separate manager so that
		/// GetLabelManager can route labels by owner.
		/// </summary>
		[Fxfb] public qg1c<sxyv> y3KX {
			get {
				if (nodeLabelManager == null) {
					nodeLabelManager = E0OM(X38Z, D0Oo);
				}
				return nodeLabelManager;
			}
		}

		/// <summary>
		/// This is the factory for the port label manager.
		/// </summary>
		[Fxfb] protected virtual qg1c<sxyv> k0OB([Fxfb] TV0D descriptor, [Fxfb] Func<sxyv, uVeZ> callback) {
			CallbackItemManager<sxyv> itemManager = new CallbackItemManager<sxyv> { Descriptor = descriptor };
			itemManager.Callback = callback;
			itemManager.Manager = this;
			return itemManager;
		}

		/// <summary>
		/// Port labels also start with X38Z.
		/// </summary>
		[Fxfb] public qg1c<sxyv> U3Km {
			get {
				if (portLabelManager == null) {
					portLabelManager = k0OB(X38Z, D0Oo);
				}
				return portLabelManager;
			}
		}

		#endregion

		#region Backing Definitions

		/// <summary>
		/// The lookup dispatches on the item's type to the matching manager. A label goes to the
		/// manager for its owner's kind. A label with any other owner, and any other item type,
		/// yields null.
		/// </summary>
		[CanBeNull] public virtual DV0m c0OL([Fxfb] GxZi item) {
			if (item is zaldaNia.Graph.INode) {
				return this.K3K2.c0OL((zaldaNia.Graph.INode)item);
			}
			if (item is txO9) {
				return this.h3KJ.c0OL((txO9)item);
			}
			if (item is YxZ2) {
				return this.b3Kk.c0OL((YxZ2)item);
			}
			if (item is sxyv) {
				sxyv label = (sxyv)item;
				qg1c<sxyv> labelManager = this.GetLabelManager(label.Owner);
				if (labelManager != null) {
					return labelManager.c0OL(label);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the object that z-order operations should move. That is the item's own group
		/// when its strategy has or creates one, and otherwise the visual from c0OL. Labels always
		/// fall through to their visual, because LabelStrategy never creates a group.
		/// </summary>
		[CanBeNull] public virtual DV0m q0Oy([Fxfb] GxZi item) {
			uVeZ group = null;
			if (item is zaldaNia.Graph.INode) {
				group = GetNodeStrategy().GetItemGroup(item);
			} else if (item is txO9) {
				group = GetEdgeStrategy().GetItemGroup(item);
			} else if (item is YxZ2) {
				group = GetPortStrategy().GetItemGroup(item);
			} else if (item is sxyv) {
				group = GetLabelStrategy().GetItemGroup(item);
			}
			return group ?? c0OL(item);
		}

		/// <summary>
		/// Maps a canvas object back to its item, or returns null. UserObject is trusted only if
		/// that item's visual is this very object. Otherwise each manager is asked in turn.
		/// Finally, a group is checked against the strategies' reverse maps, so per-item groups
		/// also resolve to their item.
		/// </summary>
		[CanBeNull] public virtual GxZi f0Or([Fxfb] DV0m canvasObject) {
			object userObject = canvasObject.UserObject;
			if (userObject is GxZi) {
				GxZi modelItem = (GxZi) userObject;
				if (c0OL(modelItem) == canvasObject) {
					return modelItem;
				}
			}
			zaldaNia.Graph.INode node;
			if ((node = K3K2.G0JL(canvasObject)) != null) {
				return node;
			}
			txO9 edge;
			if ((edge = h3KJ.G0JL(canvasObject)) != null) {
				return edge;
			}
			sxyv edgeLabel;
			if ((edgeLabel = G3KT.G0JL(canvasObject)) != null) {
				return edgeLabel;
			}
			sxyv nodeLabel;
			if ((nodeLabel = y3KX.G0JL(canvasObject)) != null) {
				return nodeLabel;
			}
			YxZ2 port;
			if ((port = b3Kk.G0JL(canvasObject)) != null) {
				return port;
			}
			sxyv portLabel;
			if ((portLabel = U3Km.G0JL(canvasObject)) != null) {
				return portLabel;
			}
			// Reaching this point may create any strategy that does not exist yet, because each
			// Get*Strategy call builds one on demand.
			if (canvasObject is uVeZ) {
				uVeZ group = (uVeZ) canvasObject;
				GxZi i;
				if ((i = GetNodeStrategy().GetItem(group)) != null) {
					return i;
				}
				if ((i = GetEdgeStrategy().GetItem(group)) != null) {
					return i;
				}
				if ((i = GetPortStrategy().GetItem(group)) != null) {
					return i;
				}
				return GetLabelStrategy().GetItem(group);
			}
			return null;
		}

		/// <summary>
		/// Runs a hit test with the canvas's own input mode context, using the content group as
		/// root. A canvas must be set.
		/// </summary>
		[Fxfb] public virtual System.Collections.Generic.IEnumerable<GxZi> q0OZ(zaldaNia.Geometry.PointD location) {
			return q0OZ(canvasControl.InputModeContext, location, ContentGroup);
		}

		/// <summary>
		/// The canvas hit test runs unfiltered. ItemEnumerable converts the hits lazily through
		/// f0Or and drops objects that map to no item.
		/// </summary>
		[Fxfb] public virtual System.Collections.Generic.IEnumerable<GxZi> q0OZ([Fxfb] ex9E context, zaldaNia.Geometry.PointD location, [Fxfb] uVeZ root) {
			return new ItemEnumerable<GxZi>(canvasControl.DxNM(context, location, root, null), this);
		}

		[Fxfb] public virtual System.Collections.Generic.IEnumerable<T> c0Ol<T>(zaldaNia.Geometry.PointD location) where T : class, GxZi {
			return c0Ol<T>(canvasControl.InputModeContext, location, ContentGroup);
		}

		/// <summary>
		/// For nodes and edges the canvas pre-filters the hits. It drops objects whose UserObject
		/// is an item of another kind, but still passes objects without an item UserObject, so f0Or
		/// can resolve them through the managers. For any other T, every hit reaches
		/// ItemEnumerator, which filters by casting to T.
		/// </summary>
		[Fxfb] public virtual System.Collections.Generic.IEnumerable<T> c0Ol<T>([Fxfb] ex9E context, zaldaNia.Geometry.PointD location, [Fxfb] uVeZ root) where T : class, GxZi {
			System.Collections.Generic.IEnumerable<DV0m> t;
			if (typeof(T) == typeof(zaldaNia.Graph.INode)) {
				t = canvasControl.DxNM(context, location, root, cme => !(cme.UserObject is GxZi) || cme.UserObject is zaldaNia.Graph.INode);
			} else if (typeof(T) == typeof(txO9)) {
				t = canvasControl.DxNM(context, location, root, cme => !(cme.UserObject is GxZi) || cme.UserObject is txO9);
			} else {
				t = canvasControl.DxNM(context, location, root, null);
			}

			return new ItemEnumerable<T>(t, this);
		}

		/// <summary>
		/// Assigning the same graph does nothing. Otherwise the strategies are disposed first,
		/// because each captured the old graph and unsubscribes from it. The field is assigned
		/// inside the argument list, so V0Cg receives the old value and then the new one.
		/// </summary>
		[CanBeNull] public ox6I Graph {
			get {
				return graph;
			}
			set {
				if (graph == value) {
					return;
				}
				DisposeStrategies();
				V0Cg(graph, graph = value);
			}
		}

		/// <summary>
		/// Either argument may be null. This is the overridable step that detaches the managers
		/// from the old graph and attaches them to the new one.
		/// </summary>
		protected virtual void V0Cg([CanBeNull] ox6I oldGraph, [CanBeNull] ox6I newGraph) {
			if (oldGraph != null) {
				Uninstall(oldGraph);
			}
			if (newGraph != null) {
				Install(newGraph);
			}
		}

		/// <summary>
		/// Orders items by the stacking of their visuals on the canvas, through u0Od.
		/// </summary>
		[Fxfb] public System.Collections.Generic.IComparer<GxZi> B3ja {
			get {
				return comparer;
			}
		}

		/// <summary>
		/// Each access returns a new tester. It hits from canvasControl.fxIn, the group under which
		/// the default content group is added, and needs an installed canvas when used.
		/// </summary>
		[Fxfb] public G3Gs<GxZi> b3jd {
			get {
				return new ItemHitTester(this);
			}
		}

		/// <summary>
		/// Works like b3jd, but restricts results to T through c0Ol&lt;T&gt;.
		/// </summary>
		[Fxfb] public virtual G3Gs<T> x0Of<T>() where T : class, GxZi {
			return new TypedItemHitTester<T>(this);
		}

		/// <summary>
		/// Items that share a visual, or that both lack one, compare as 0. An item without a visual
		/// sorts first: if item1 has none and item2 has one, the result is -1. Otherwise the canvas
		/// compares the two objects.
		/// </summary>
		public virtual int u0Od([Fxfb] GxZi item1, [Fxfb] GxZi item2) {
			if (item1 == item2) {
				return 0;
			}
			DV0m canvasObject = c0OL(item1);
			DV0m obj = c0OL(item2);
			if (obj == canvasObject) {
				return 0;
			}
			if (canvasObject == null) {
				return -1;
			}
			if (obj == null) {
				return 1;
			}
			return canvasControl.qxNC(canvasObject, obj);
		}

		/// <summary>
		/// This is the edge descriptor. Null throws, an equal value is ignored, and a new value is
		/// stored and followed by the manager's Pg1x. Reading it creates the edge manager if
		/// needed. The five descriptor properties below work the same way.
		/// </summary>
		[Fxfb] public TV0D L3jP {
			get {
				return h3KJ.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (h3KJ.Descriptor == value) {
					return;
				}
				h3KJ.Descriptor = value;
				h3KJ.Pg1x();
			}
		}

		/// <summary>
		/// This is the port descriptor, with the same rules as L3jP.
		/// </summary>
		[Fxfb] public TV0D J3jw {
			get {
				return b3Kk.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (b3Kk.Descriptor == value) {
					return;
				}
				b3Kk.Descriptor = value;
				b3Kk.Pg1x();
			}
		}

		/// <summary>
		/// This is the edge label descriptor.
		/// </summary>
		[Fxfb] public TV0D G3jV {
			get {
				return G3KT.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (G3KT.Descriptor == value) {
					return;
				}
				G3KT.Descriptor = value;
				G3KT.Pg1x();
			}
		}

		/// <summary>
		/// This is the node label descriptor.
		/// </summary>
		[Fxfb] public TV0D g3j0 {
			get {
				return y3KX.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (y3KX.Descriptor == value) {
					return;
				}
				y3KX.Descriptor = value;
				y3KX.Pg1x();
			}
		}

		/// <summary>
		/// This is the port label descriptor.
		/// </summary>
		[Fxfb] public TV0D O3jB {
			get {
				return U3Km.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (U3Km.Descriptor == value) {
					return;
				}
				U3Km.Descriptor = value;
				U3Km.Pg1x();
			}
		}

		/// <summary>
		/// This is the node descriptor.
		/// </summary>
		[Fxfb] public TV0D T3jG {
			get {
				return K3K2.Descriptor;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				if (K3K2.Descriptor == value) {
					return;
				}
				K3K2.Descriptor = value;
				K3K2.Pg1x();
			}
		}

		/// <summary>
		/// The getter creates the group through v0lB on first use, which throws when no canvas is
		/// installed. The setter rejects null and marks the group as provided even when it is the
		/// current one. A different group removes the existing layer groups, and their getters
		/// rebuild them under the new group on next access.
		/// </summary>
		[Fxfb] public uVeZ ContentGroup {
			get {
				if (contentGroup == null) {
					contentGroup = v0lB();
				}
				return contentGroup;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				contentGroupProvided = true;
				if (value == contentGroup) {
					return;
				}
				RemoveGroups();
				contentGroup = value;
			}
		}

		public bool r3jX() {
			return assignUserObjects;
		}

		/// <summary>
		/// This only affects per-item groups created later. Existing groups keep their UserObject.
		/// </summary>
		public void x3jD(bool a) {
			assignUserObjects = a;
		}
		#endregion

		#region Lifecycle

		/// <summary>
		/// Graph is cleared first, while canvasControl is still set. That disposes the strategies
		/// and detaches the managers. The layer groups are removed next. A content group created
		/// here is forgotten, so a later install builds a fresh one, while a provided group is
		/// kept.
		/// </summary>
		public virtual void H0OP([Fxfb] zaldaNia.Controls.CanvasControl canvasControl) {
			Graph = null;
			this.canvasControl = null;
			RemoveGroups();
			if (!contentGroupProvided) {
				contentGroup = null;
			}
		}

		/// <summary>
		/// The canvas must be set before the graph. Installing the graph can lead the managers to
		/// ask for groups, and that can reach v0lB, which throws without a canvas.
		/// </summary>
		public virtual void X0OW([Fxfb] zaldaNia.Controls.CanvasControl canvasControl, [Fxfb] ox6I graph) {
			this.canvasControl = canvasControl;
			this.Graph = graph;
		}

		#endregion

		/// <summary>
		/// Asks the manager for the item's kind to update the item. Null, unknown item types and
		/// labels whose owner has no label manager are ignored.
		/// </summary>
		public virtual void N0OV([CanBeNull] GxZi item) {
			if (item is zaldaNia.Graph.INode) {
				K3K2.N0OV((zaldaNia.Graph.INode) item);
			} else if (item is txO9) {
				h3KJ.N0OV((txO9) item);
			} else if (item is YxZ2) {
				b3Kk.N0OV((YxZ2) item);
			} else if (item is sxyv) {
				sxyv label = (sxyv) item;
				qg1c<sxyv> labelManager;
				if ((labelManager = GetLabelManager(label.Owner)) != null) {
					labelManager.N0OV(label);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="zaldaNia.Controls.CanvasControl"/> this manager object was installed on.
		/// </summary>
		[CanBeNull] protected zaldaNia.Controls.CanvasControl s3jn {
			get {
				return this.canvasControl;
			}
		}

		/// <summary>
		///	Gets the group that holds the visualizations of group nodes.
		/// </summary>
		[Fxfb] public uVeZ GroupNodeGroup {
			get {
				if (groupNodeGroup == null) {
					// The group is created on first access and placed relative to whichever layer
					// groups already exist.
					groupNodeGroup = E0Ob();
					groupNodeGroup.UserObject = "GroupNodeGroup";
				}
				return groupNodeGroup;
			}
		}

		/// <summary>
		/// This group takes slot 0 of CreateOrderedGroup's order, so it lies under the other layer
		/// groups.
		/// </summary>
		[Fxfb] protected virtual uVeZ E0Ob() {
			return CreateOrderedGroup(0);
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the nodes.
		/// </summary>
		[Fxfb] public uVeZ NodeGroup {
			get {
				if (nodeGroup == null) {
					nodeGroup = B0OR();
					nodeGroup.UserObject = "NodeGroup";
				}
				return nodeGroup;
			}
		}

		/// <summary>
		/// Slot 2 puts nodes above group nodes and edges, and below ports and labels.
		/// </summary>
		[Fxfb] protected virtual uVeZ B0OR() {
			return CreateOrderedGroup(2);
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the edges.
		/// </summary>
		[Fxfb] public uVeZ EdgeGroup {
			get {
				if (edgeGroup == null) {
					edgeGroup = f0OG();
					edgeGroup.UserObject = "EdgeGroup";
				}
				return edgeGroup;
			}
		}

		/// <summary>
		/// Slot 1 puts edges between group nodes and nodes.
		/// </summary>
		[Fxfb] protected virtual uVeZ f0OG() {
			return CreateOrderedGroup(1);
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the edge labels.
		/// </summary>
		[Fxfb] public uVeZ EdgeLabelGroup {
			get {
				if (edgeLabelGroup == null) {
					edgeLabelGroup = k0OK();
					edgeLabelGroup.UserObject = "EdgeLabelGroup";
				}
				return edgeLabelGroup;
			}
		}

		/// <summary>
		/// Adds a new group to ContentGroup and places it in the layer order of the array, with
		/// position as its index. It goes directly above the highest existing lower-slot group with
		/// the same parent. If there is none, it goes below the lowest existing higher-slot group.
		/// The array is built before the caller stores the new group, so its own slot is still
		/// null. Example: creating the node group (2) when only the port group (3) exists puts it
		/// below the port group.
		/// </summary>
		private uVeZ CreateOrderedGroup(int position) {
			uVeZ group = ContentGroup.AddGroup();
			uVeZ[] groups = new uVeZ[]{groupNodeGroup, edgeGroup, nodeGroup, portGroup, edgeLabelGroup, nodeLabelGroup, portLabelGroup};
			uVeZ predecessor = null;
			for (int i = 0; i < position; i++) {
				uVeZ candidate = groups[i];
				if (candidate != null && candidate.Group == group.Group && candidate != group) {
					predecessor = candidate;
				}
			}
			if (predecessor != null) {
				group.Above(predecessor);
				return group;
			}
			for (int i = position + 1; i < groups.Length; i++) {
				uVeZ successor = groups[i];
				if (successor != null && successor.Group == group.Group && successor != group) {
					group.Below(successor);
					break;
				}
			}
			return group;
		}

		/// <summary>
		/// Slot 4 is for edge labels.
		/// </summary>
		[Fxfb] protected virtual uVeZ k0OK() {
			return CreateOrderedGroup(4);
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the node labels.
		/// </summary>
		[Fxfb] public uVeZ NodeLabelGroup {
			get {
				if (nodeLabelGroup == null) {
					nodeLabelGroup = l0Oj();
					nodeLabelGroup.UserObject = "NodeLabelGroup";
				}
				return nodeLabelGroup;
			}
		}

		/// <summary>
		/// Slot 5 is for node labels.
		/// </summary>
		[Fxfb] protected virtual uVeZ l0Oj() {
			return CreateOrderedGroup(5);
		}

		/// <summary>
		/// Returns null for an owner that is not a node, edge or port. Every caller treats null as
		/// nothing to do.
		/// </summary>
		[CanBeNull] private qg1c<sxyv> GetLabelManager(zxZu owner) {
			if (owner is zaldaNia.Graph.INode) {
				return y3KX;
			}
			if (owner is txO9) {
				return G3KT;
			}
			if (owner is YxZ2) {
				return U3Km;
			}
			return null;
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the ports.
		/// </summary>
		[Fxfb] public uVeZ PortGroup {
			get {
				if (portGroup == null) {
					portGroup = B0O8();
					portGroup.UserObject = "PortGroup";
				}
				return portGroup;
			}
		}

		/// <summary>
		/// Slot 3 puts ports above nodes and below all labels.
		/// </summary>
		[Fxfb] protected virtual uVeZ B0O8() {
			return CreateOrderedGroup(3);
		}

		/// <summary>
		///	Gets the group that holds the visualizations of the port labels.
		/// </summary>
		[Fxfb] public uVeZ PortLabelGroup {
			get {
				if (portLabelGroup == null) {
					portLabelGroup = S0Oa();
					portLabelGroup.UserObject = "PortLabelGroup";
				}
				return portLabelGroup;
			}
		}

		/// <summary>
		/// Slot 6 is the topmost layer, for port labels.
		/// </summary>
		[Fxfb] protected virtual uVeZ S0Oa() {
			return CreateOrderedGroup(6);
		}

		/// <summary>
		/// Each existing layer group is removed from its parent and its field is cleared, so its
		/// getter builds a new one on next use.
		/// </summary>
		private void RemoveGroups() {
			if (groupNodeGroup != null) {
				groupNodeGroup.Remove();
				groupNodeGroup = null;
			}
			if (nodeGroup != null) {
				nodeGroup.Remove();
				nodeGroup = null;
			}
			if (edgeGroup != null) {
				edgeGroup.Remove();
				edgeGroup = null;
			}
			if (portGroup != null) {
				portGroup.Remove();
				portGroup = null;
			}
			if (edgeLabelGroup != null) {
				edgeLabelGroup.Remove();
				edgeLabelGroup = null;
			}
			if (nodeLabelGroup != null) {
				nodeLabelGroup.Remove();
				nodeLabelGroup = null;
			}
			if (portLabelGroup != null) {
				portLabelGroup.Remove();
				portLabelGroup = null;
			}
		}

		/// <summary>
		/// The default content group is a new group under the canvas's fxIn.
		/// InvalidOperationException is thrown when no canvas is installed.
		/// </summary>
		[Fxfb] protected virtual uVeZ v0lB() {
			if (canvasControl == null) {
				throw new InvalidOperationException("Method may only called when this manager is installed!");
			}
			return canvasControl.fxIn.AddGroup();
		}

		#region Transferring Items

		/// <summary>
		/// Moves node's placement under newParent, which may be null. For the nesting strategy,
		/// pendingParent and movingNode make parent and edge lookups read newParent instead of what
		/// graph.X0jD reports for the duration of the call, and they are cleared afterwards. The
		/// layered strategy does the same internally.
		/// </summary>
		internal void p3K6([Fxfb] zaldaNia.Graph.INode node, [Fxfb] zaldaNia.Graph.INode newParent) {
			NestingNodeStrategy nestingStrategy = nodeStrategy as NestingNodeStrategy;
			LayeredGroupNodeStrategy layeredStrategy = nodeStrategy as LayeredGroupNodeStrategy;
			if (nestingStrategy != null) {
				nestingStrategy.pendingParent = newParent;
				nestingStrategy.movingNode = node;
				nestingStrategy.MoveToParent(node, newParent);
				nestingStrategy.pendingParent = nestingStrategy.movingNode = null;
			} else if (layeredStrategy != null) {
				layeredStrategy.MoveToParent(node, newParent);
			} else if (newParent != null) {
				// The flat strategy has no per-parent groups, so only the stacking changes: the
				// node's visual goes directly above its new parent's visual. Both visuals must
				// exist.
				c0OL(node).Above(c0OL(newParent));
			}
		}

		#endregion

		/// <summary>
		/// Swaps the object one step up, above its next sibling, which may be an object that
		/// belongs to no item. At the top, nothing changes.
		/// </summary>
		public virtual void Raise([Fxfb] GxZi item) {
			DV0m obj = q0Oy(item);
			if (obj == null) {
				return;
			}
			DV0m next = obj.Next;
			if (next != null) {
				obj.Above(next);
			}
		}

		/// <summary>
		/// For each parent group, the selected objects are walked from the top down. Each goes
		/// directly above its nearest higher sibling that maps to an item, and objects without
		/// items are skipped. It stays put if that sibling is selected or none exists. Example:
		/// siblings A, B, C (bottom to top) with A and B selected. B goes above C, giving A, C, B,
		/// then A goes above C, giving C, A, B.
		/// </summary>
		public virtual void Raise([Fxfb] System.Collections.Generic.IEnumerable<GxZi> items) {
			foreach (List<DV0m> canvasObjects in GroupByParent(items).Values) {
				for (int i = canvasObjects.Count - 1; i >= 0; i--) {
					DV0m groupObject = canvasObjects[i];
					DV0m top = groupObject;
					GxZi neighbor = null;
					while (top.Next != null && neighbor == null) {
						top = top.Next;
						neighbor = f0Or(top);
					}
					if (neighbor != null && !canvasObjects.Contains(top)) {
						groupObject.Above(top);
					}
				}
			}
		}

		/// <summary>
		/// Swaps the object one step down, below its previous sibling. At the bottom, nothing
		/// changes.
		/// </summary>
		public virtual void Lower([Fxfb] GxZi item) {
			DV0m obj = q0Oy(item);
			if (obj == null) {
				return;
			}
			DV0m previous = obj.Previous;
			if (previous != null) {
				obj.Below(previous);
			}
		}

		/// <summary>
		/// This mirrors the bulk Raise. The selection is walked from the bottom up, and each object
		/// goes directly below its nearest lower sibling that maps to an item, unless that sibling
		/// is selected too.
		/// </summary>
		public virtual void Lower([Fxfb] System.Collections.Generic.IEnumerable<GxZi> items) {
			foreach (List<DV0m> canvasObjects in GroupByParent(items).Values) {
				foreach (DV0m groupObject in canvasObjects) {
					DV0m bottom = groupObject;
					GxZi neighbor = null;
					while (bottom.Previous != null && neighbor == null) {
						bottom = bottom.Previous;
						neighbor = f0Or(bottom);
					}
					if (neighbor != null && !canvasObjects.Contains(bottom)) {
						groupObject.Below(bottom);
					}
				}
			}
		}

		/// <summary>
		/// The object moves to the top of its own parent group only. It never leaves that group.
		/// </summary>
		public virtual void ToFront([Fxfb] GxZi item) {
			DV0m obj = q0Oy(item);
			if (obj != null) {
				obj.ToFront();
			}
		}

		/// <summary>
		/// For each parent group, the topmost selected object goes to the front unless it is
		/// already last. Each lower selected object is then placed directly below the one above it,
		/// so the selection ends up as a block at the top in its former order. Example: A, X, B, Y
		/// with A and B selected becomes A, X, Y, B and then X, Y, A, B.
		/// </summary>
		public virtual void ToFront([Fxfb] System.Collections.Generic.IEnumerable<GxZi> items) {
			foreach (KeyValuePair<uVeZ, List<DV0m>> entry in GroupByParent(items)) {
				uVeZ group = entry.Key;
				List<DV0m> GroupObjects = entry.Value;
				DV0m top = GroupObjects[GroupObjects.Count - 1];
				if (group.Last != top) {
					top.ToFront();
				}
				for (int i = GroupObjects.Count - 2; i >= 0; i--) {
					DV0m GroupObject = GroupObjects[i];
					if (GroupObject != top.Previous) {
						GroupObject.Below(top);
					}
					top = GroupObject;
				}
			}
		}

		/// <summary>
		/// The object moves only when it is not already first in its group.
		/// </summary>
		public virtual void ToBack([Fxfb] GxZi item) {
			DV0m obj = q0Oy(item);
			if (obj == null) {
				return;
			}
			if (obj != obj.Group.First) {
				obj.ToBack();
			}
		}

		/// <summary>
		/// This mirrors the bulk ToFront. The bottom selected object goes to the back, and each
		/// following selected object goes directly above the previous one. Example: X, A, Y, B with
		/// A and B selected becomes A, X, Y, B and then A, B, X, Y.
		/// </summary>
		public virtual void ToBack([Fxfb] System.Collections.Generic.IEnumerable<GxZi> items) {
			foreach (KeyValuePair<uVeZ, List<DV0m>> entry in GroupByParent(items)) {
				uVeZ group = entry.Key;
				List<DV0m> GroupObjects = entry.Value;
				DV0m bottom = GroupObjects[0];
				if (bottom != group.First) {
					bottom.ToBack();
				}
				for (int i = 1; i < GroupObjects.Count; i++) {
					DV0m GroupObject = GroupObjects[i];
					if (bottom.Next != GroupObject) {
						GroupObject.Above(bottom);
					}
					bottom = GroupObject;
				}
			}
		}

		#region Z-Order internals

		/// <summary>
		/// Resolves each item through q0Oy and buckets the objects by parent group. Items with no
		/// object, or an object with no parent, are dropped. Each bucket is then sorted by sibling
		/// position, found by walking its group from First. The bulk z-order methods rely on
		/// getting every bucket in bottom-to-top order.
		/// </summary>
		private System.Collections.Generic.Dictionary<uVeZ, List<DV0m>> GroupByParent(System.Collections.Generic.IEnumerable<GxZi> items) {
			var objectToIndex = new System.Collections.Generic.Dictionary<DV0m, int>();
			var canvasObjectsByGroup = new System.Collections.Generic.Dictionary<uVeZ, List<DV0m>>();
			foreach (GxZi item in items) {
				DV0m obj;
				if ((obj = q0Oy(item)) != null) {
					uVeZ head = obj.Group;
					if (head != null) {
						List<DV0m> objects;
						if (!canvasObjectsByGroup.TryGetValue(head, out objects)) {
							objects = new List<DV0m>();
							canvasObjectsByGroup.Add(head, objects);
						}
						objects.Add(obj);
					}
				}
			}
			foreach (KeyValuePair<uVeZ, List<DV0m>> entry in canvasObjectsByGroup) {
				DV0m valueOrNull = entry.Key.First;
				int index = 0;
				while (valueOrNull != null) {
					objectToIndex[valueOrNull] = index++;
					valueOrNull = valueOrNull.Next;
				}
				List<DV0m> GroupObjects = entry.Value;
				GroupObjects.Sort((a2, b2) => objectToIndex[a2] - objectToIndex[b2]);
			}

			return canvasObjectsByGroup;
		}

		#endregion

		#region Allocators

		/// <summary>
		/// This is the node manager's group callback. The node strategy decides the group that a
		/// node's visual lives in.
		/// </summary>
		[Fxfb] protected virtual uVeZ D0Oo([Fxfb] zaldaNia.Graph.INode node) {
			return GetNodeStrategy().GetMainGroup(node);
		}

		/// <summary>
		/// This is the edge manager's group callback, answered by the edge strategy.
		/// </summary>
		[Fxfb] protected virtual uVeZ D0Oo([Fxfb] txO9 edge) {
			return GetEdgeStrategy().GetMainGroup(edge);
		}

		/// <summary>
		/// This is the port manager's group callback, answered by the port strategy.
		/// </summary>
		[Fxfb] protected virtual uVeZ D0Oo([Fxfb] YxZ2 port) {
			return GetPortStrategy().GetMainGroup(port);
		}

		/// <summary>
		/// This is the callback for all three label managers, answered by the label strategy.
		/// </summary>
		[Fxfb] protected virtual uVeZ D0Oo([Fxfb] sxyv label) {
			return GetLabelStrategy().GetMainGroup(label);
		}

		#endregion

		#region Item Events Handling

		/// <summary>
		/// This reverses Install. Each manager first gets the collection of its kind through U0Au,
		/// the counterpart of m0AY, and then its handlers are detached. Label events go through
		/// OnLabelAdded and OnLabelRemoved, which pick a manager by owner.
		/// </summary>
		private void Uninstall(ox6I a) {
			K3K2.U0Au(a.bS6c);
			a.f0rW(this.K3K2.K0Ah);
			a.d0rV(this.K3K2.v0At);
			h3KJ.U0Au(a.VSok);
			a.A0r8(this.h3KJ.K0Ah);
			a.y0rd(this.h3KJ.v0At);
			a.K0ro(this.h3KJ.s0Az);
			G3KT.U0Au(Xx6i.vxvN(a));
			y3KX.U0Au(Xx6i.fxvI(a));
			U3Km.U0Au(Xx6i.uxvi(a));
			a.r0r1(this.OnLabelAdded);
			a.D0rT(this.OnLabelRemoved);
			b3Kk.U0Au(a.S0yk);
			a.u0ox(this.b3Kk.K0Ah);
			a.D0og(this.b3Kk.v0At);
		}

		/// <summary>
		/// Handlers are attached before each manager receives the existing items through m0AY.
		/// Nodes come first, then edges, labels and ports.
		/// </summary>
		private void Install(ox6I a) {
			a.k0lz(this.K3K2.K0Ah);
			a.r0r3(this.K3K2.v0At);
			K3K2.m0AY(a.bS6c);
			a.W0rj(this.h3KJ.K0Ah);
			a.x0rf(this.h3KJ.v0At);
			a.z0rr(this.h3KJ.s0Az);
			h3KJ.m0AY(a.VSok);
			a.K0rJ(this.OnLabelAdded);
			a.H0rA(this.OnLabelRemoved);
			G3KT.m0AY(Xx6i.vxvN(a));
			y3KX.m0AY(Xx6i.fxvI(a));
			U3Km.m0AY(Xx6i.uxvi(a));
			a.P0ow(this.b3Kk.K0Ah);
			a.z0oV(this.b3Kk.v0At);
			b3Kk.m0AY(a.S0yk);
		}

		/// <summary>
		/// Forwards the event to the label manager for the new label's owner kind.
		/// </summary>
		private void OnLabelAdded(object sender, vxXj<sxyv> args) {
			sxyv label = args.Item;
			qg1c<sxyv> labelManager = GetLabelManager(label.Owner);
			if (labelManager != null) {
				labelManager.K0Ah(sender, args);
			}
		}

		/// <summary>
		/// The manager is chosen from args.Owner.
		/// </summary>
		private void OnLabelRemoved(object sender, ExXQ args) {
			qg1c<sxyv> labelManager = GetLabelManager(args.Owner);
			if (labelManager != null) {
				labelManager.v0At(sender, args);
			}
		}
		#endregion

		#region Strategies Handling

		/// <summary>
		/// The strategy is built lazily from the nesting policy. None gives the flat strategy,
		/// GroupNodes the layered one, and any other value, such as Nodes or NodesAndEdges, the
		/// nesting one. DisposeStrategies resets it to null, so a policy change takes effect on the
		/// next call.
		/// </summary>
		private GroupingStrategy GetNodeStrategy() {
			if (nodeStrategy == null) {
				switch (G3jC()) {
					case tgAh.None:
						nodeStrategy = new FlatNodeStrategy(this);
						break;
					case tgAh.GroupNodes:
						nodeStrategy = new LayeredGroupNodeStrategy(this);
						break;
					default:
						nodeStrategy = new NestingNodeStrategy(this);
						break;
				}
			}
			return nodeStrategy;
		}

		private EdgeStrategy GetEdgeStrategy() {
			if (edgeStrategy == null) {
				edgeStrategy = new EdgeStrategy(this);
			}
			return edgeStrategy;
		}

		private PortStrategy GetPortStrategy() {
			if (portStrategy == null) {
				portStrategy = new PortStrategy(this);
			}
			return portStrategy;
		}

		private LabelStrategy GetLabelStrategy() {
			if (labelStrategy == null) {
				labelStrategy = new LabelStrategy(this);
			}
			return labelStrategy;
		}

		/// <summary>
		/// Each strategy's Cleanup clears its maps and unsubscribes it from the graph it captured.
		/// The nesting and layered strategies also remove groups they own.
		/// </summary>
		private void DisposeStrategies() {
			if (nodeStrategy != null) {
				nodeStrategy.Cleanup();
				nodeStrategy = null;
			}
			if (edgeStrategy != null) {
				edgeStrategy.Cleanup();
				edgeStrategy = null;
			}
			if (portStrategy != null) {
				portStrategy.Cleanup();
				portStrategy = null;
			}
			if (labelStrategy != null) {
				labelStrategy.Cleanup();
				labelStrategy = null;
			}
		}

		public tgAh G3jC() {
			return nestingPolicy;
		}

		/// <summary>
		/// Setting the current value does nothing. Otherwise the strategies are dropped before the
		/// policy changes, and every item is reinstalled so the new strategy places it.
		/// </summary>
		public void f3jq(tgAh a) {
			if (nestingPolicy == a) {
				return;
			}
			DisposeStrategies();
			nestingPolicy = a;
			UpdateAllItems();
		}

		/// <summary>
		/// Nodes are handled first, then edges, ports and labels. The later kinds may be placed
		/// inside groups that the node strategy creates for their owners. Without a graph, nothing
		/// happens.
		/// </summary>
		private void UpdateAllItems() {
			if (graph == null) {
				return;
			}
			foreach (zaldaNia.Graph.INode node in graph.bS6c) {
				K3K2.N0OV(node);
			}
			foreach (txO9 edge in graph.VSok) {
				h3KJ.N0OV(edge);
			}
			foreach (YxZ2 port in graph.S0yk) {
				b3Kk.N0OV(port);
			}
			foreach (sxyv label in graph.Labels) {
				qg1c<sxyv> labelManager = GetLabelManager(label.Owner);
				if (labelManager != null) {
					labelManager.N0OV(label);
				}
			}
		}

		public KgAO y3j7() {
			return nodeLabelLayerPolicy;
		}

		/// <summary>
		/// Changing the node label policy also changes the slot layout of the node strategy, so the
		/// same rebuild as f3jq follows.
		/// </summary>
		public void f3jU(KgAO a) {
			if (nodeLabelLayerPolicy == a) {
				return;
			}
			DisposeStrategies();
			nodeLabelLayerPolicy = a;
			UpdateAllItems();
		}

		public KgAO u3jI() {
			return edgeLabelLayerPolicy;
		}

		/// <summary>
		/// Changing the edge label policy rebuilds the layout in the same way.
		/// </summary>
		public void E3ji(KgAO a) {
			if (edgeLabelLayerPolicy == a) {
				return;
			}
			DisposeStrategies();
			edgeLabelLayerPolicy = a;
			UpdateAllItems();
		}

		public KgAO i3jv() {
			return portLabelLayerPolicy;
		}

		/// <summary>
		/// Changing the port label policy rebuilds the layout in the same way.
		/// </summary>
		public void z3j2(KgAO a) {
			if (portLabelLayerPolicy == a) {
				return;
			}
			DisposeStrategies();
			portLabelLayerPolicy = a;
			UpdateAllItems();
		}

		/// <summary>
		/// The setter assigns one value to all three label policies. The getter returns the node
		/// label policy.
		/// </summary>
		[System.Obsolete("Use the more specific properties NodeLabelLayerPolicy, EdgeLabelLayerPolicy, and PortLabelLayerPolicy.")]
		public KgAO G3jk {
			get {
				return nodeLabelLayerPolicy;
			}
			set {
				if (nodeLabelLayerPolicy == value) {
					return;
				}
				DisposeStrategies();
				nodeLabelLayerPolicy = value;
				edgeLabelLayerPolicy = value;
				portLabelLayerPolicy = value;
				UpdateAllItems();
			}
		}

		public vgAN C3jA() {
			return portLayerPolicy;
		}

		/// <summary>
		/// The port policy decides PortIndex in every strategy, so a change forces the full
		/// rebuild.
		/// </summary>
		public void l3jT(vgAN a) {
			if (portLayerPolicy == a) {
				return;
			}
			DisposeStrategies();
			portLayerPolicy = a;
			UpdateAllItems();
		}

		#endregion

		/// <summary>
		/// These are the default descriptors used when the managers are created. All three label
		/// managers start with X38Z.
		/// </summary>
		[Fxfb] public static readonly TV0D N38d = new SVKj(null);
		[Fxfb] public static readonly TV0D e38L = new fVK0(null, false);
		[Fxfb] public static readonly TV0D d38y = new kVKa(null);
		[Fxfb] public static readonly TV0D X38Z = new rVKG(null);

		#region Hit Testing and Comparison

		/// <summary>
		/// Tests for items of any kind through c0Ol&lt;GxZi&gt;, so the canvas applies no kind
		/// filter.
		/// </summary>
		private class ItemHitTester : G3Gs<GxZi> {
			private readonly O3K4 manager;
			public ItemHitTester(O3K4 manager) {
				this.manager = manager;
			}
			public System.Collections.Generic.IEnumerable<GxZi> d0Ox(ex9E context, zaldaNia.Geometry.PointD location) {
				return this.manager.c0Ol<GxZi>(context, location, this.manager.canvasControl.fxIn);
			}
		}

		/// <summary>
		/// Restricts hits to TItem through c0Ol&lt;TItem&gt;.
		/// </summary>
		private class TypedItemHitTester<TItem> : G3Gs<TItem> where TItem : class, GxZi {
			private readonly O3K4 manager;
			public TypedItemHitTester(O3K4 manager) {
				this.manager = manager;
			}
			public System.Collections.Generic.IEnumerable<TItem> d0Ox(ex9E context, zaldaNia.Geometry.PointD location) {
				return this.manager.c0Ol<TItem>(context, location, this.manager.canvasControl.fxIn);
			}
		}

		/// <summary>
		/// Because this adapter calls u0Od, overrides of u0Od also apply through B3ja.
		/// </summary>
		private class ItemComparer : System.Collections.Generic.IComparer<GxZi> {
			private readonly O3K4 manager;
			public ItemComparer(O3K4 manager) {
				this.manager = manager;
			}
			public int Compare(GxZi x, GxZi y) {
				return this.manager.u0Od(x, y);
			}
		}

		/// <summary>
		/// This is a lazy view that turns canvas hit objects into items. Each GetEnumerator starts
		/// a new pass over the source.
		/// </summary>
		private class ItemEnumerable<TItem> : System.Collections.Generic.IEnumerable<TItem> where TItem : class, GxZi {
			private readonly System.Collections.Generic.IEnumerable<DV0m> canvasObjects;
			private readonly O3K4 manager;
			public ItemEnumerable(System.Collections.Generic.IEnumerable<DV0m> canvasObjects, O3K4 manager) {
				this.canvasObjects = canvasObjects;
				this.manager = manager;
			}
			public System.Collections.Generic.IEnumerator<TItem> GetEnumerator() {
				return new ItemEnumerator(this.canvasObjects.GetEnumerator(), this.manager);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
				return this.GetEnumerator();
			}
			/// <summary>
			/// Pulls source objects only when needed and caches the converted items, so Reset
			/// replays the cache instead of rerunning the source. index starts at int.MaxValue, so
			/// Current throws until the first successful MoveNext.
			/// </summary>
			private class ItemEnumerator : System.Collections.Generic.IEnumerator<TItem> {
				private int index;
				private readonly System.Collections.Generic.List<TItem> items;
				private readonly System.Collections.Generic.IEnumerator<DV0m> source;
				private readonly O3K4 manager;
				private bool finished;
				public ItemEnumerator(System.Collections.Generic.IEnumerator<DV0m> source, O3K4 manager) {
					this.items = new System.Collections.Generic.List<TItem>();
					this.index = int.MaxValue;
					this.source = source;
					this.manager = manager;
				}
				public TItem Current {
					get {
						if (this.index < this.items.Count) {
							return this.items[this.index];
						}
						throw new InvalidOperationException();
					}
				}
				public void Dispose() {
					this.items.Clear();
					this.source.Dispose();
				}
				/// <summary>
				/// When the cursor is at the last cached item, source objects are read until f0Or
				/// turns one into a TItem. That item is appended and becomes current, and objects
				/// of other kinds are skipped. Once the source runs out, finished stays true.
				/// Otherwise the cursor just steps over cached items, as happens after Reset.
				/// </summary>
				public bool MoveNext() {
					if (this.index >= this.items.Count - 1) {
						if (this.finished) {
							return false;
						}
						while (this.source.MoveNext()) {
							DV0m canvasObject = this.source.Current;
							TItem item = this.manager.f0Or(canvasObject) as TItem;
							if (item != null) {
								this.items.Add(item);
								this.index = this.items.Count - 1;
								return true;
							}
						}
						this.finished = true;
						return false;
					}
					this.index++;
					return true;
				}
				public void Reset() {
					this.index = -1;
				}
				object System.Collections.IEnumerator.Current {
					get {
						return this.Current;
					}
				}
			}
		}

		#endregion

		#region Grouping Strategies

		/// <summary>
		/// Abstract base class for grouping strategies.
		/// </summary>
		private abstract class GroupingStrategy {
			/// <summary>
			/// A per-item group holds its slots as child groups in order. MainIndex 0 holds the
			/// item's own visual, followed by optional port and label slots when their policy is
			/// AtOwner. A slot that is not reserved keeps 0. Example: ports AtOwner with separate
			/// labels gives PortIndex 1 and LabelIndex 0, and both AtOwner gives 1 and 2.
			/// </summary>
			protected readonly int MainIndex;
			public readonly int PortIndex;
			public readonly int LabelIndex;
			protected readonly O3K4 manager;
			protected readonly ox6I graph;
			/// <summary>
			/// These two-way maps link items to the groups this strategy created, and both must
			/// change together. The code treats a missing key as null. The nesting strategy stores
			/// its root level under the null key.
			/// </summary>
			protected readonly u3YR<GxZi, uVeZ> groupsByItem;
			protected readonly u3YR<uVeZ, GxZi> itemsByGroup;
			protected GroupingStrategy(O3K4 manager, KgAO labelPolicy) {
				this.manager = manager;
				// The graph is captured at construction. That is why the manager disposes its
				// strategies whenever Graph changes.
				graph = manager.Graph;
				groupsByItem = new u3YR<GxZi, uVeZ>();
				itemsByGroup = new u3YR<uVeZ, GxZi>();
				MainIndex = 0;
				int nextIndex = 1;
				if (manager.C3jA() == vgAN.AtOwner) {
					PortIndex = nextIndex++;
				}
				if (labelPolicy == KgAO.AtOwner) {
					LabelIndex = nextIndex;
				}
			}

			/// <summary>
			/// The main slot of the item's own group is used when that group exists or can be
			/// created. Otherwise the subclass's parent group is used.
			/// </summary>
			public uVeZ GetMainGroup(GxZi item) {
				uVeZ group = GetItemGroup(item);
				if (group != null) {
					return GetChildGroup(group, MainIndex);
				}
				return GetParentGroup(item);
			}

			/// <summary>
			/// Returns null when the item has no group and the subclass does not create one.
			/// </summary>
			public virtual uVeZ GetSubGroup(GxZi item, int index) {
				uVeZ group = GetItemGroup(item);
				if (group != null) {
					return GetChildGroup(group, index);
				}
				return null;
			}

			/// <summary>
			/// Walks to the child at position index, appending empty groups until enough exist.
			/// Example: a group with one child and index 2 gets two new groups, and the second is
			/// returned. The children along the way must be groups for the final cast.
			/// </summary>
			protected static uVeZ GetChildGroup(uVeZ group, int index) {
				DV0m first = group.First;
				if (first == null) {
					first = group.AddGroup();
				}
				DV0m current = first;
				for (int i = 0; i < index; i++) {
					DV0m next;
					if ((next = current.Next) == null) {
						next = group.AddGroup();
					}
					current = next;
				}
				return (uVeZ) current;
			}

			/// <summary>
			/// The group is created on a miss only when ShouldCreateItemGroup allows it.
			/// </summary>
			public virtual uVeZ GetItemGroup(GxZi item) {
				uVeZ result = groupsByItem[item];
				if (result == null && ShouldCreateItemGroup(item)) {
					result = CreateItemGroup(item);
				}
				return result;
			}

			public virtual GxZi GetItem(uVeZ group) {
				return itemsByGroup[group];
			}

			public virtual void Cleanup() {
				groupsByItem.v3YG();
				itemsByGroup.v3YG();
			}

			/// <summary>
			/// Subclasses decide when an item gets its own group, how that group is built, and
			/// where an item without one goes.
			/// </summary>
			protected abstract uVeZ CreateItemGroup(GxZi item);

			protected abstract uVeZ GetParentGroup(GxZi item);

			protected abstract bool ShouldCreateItemGroup(GxZi item);
		}

		/// <summary>
		/// Nests the visualizations of nodes inside the groups of their parent nodes.
		/// </summary>
		private class NestingNodeStrategy : GroupingStrategy {
			/// <summary>
			/// After the main, port and label slots, a node's group holds edges between its
			/// children (NodesAndEdges only), then the children's groups, then edges that cross
			/// between descendants (NodesAndEdges only). Example with separate ports and labels:
			/// EdgeIndex 1, childIndex 2, InterEdgeIndex 3. With the Nodes policy, childIndex is 1.
			/// </summary>
			public readonly int EdgeIndex;
			private readonly int childIndex;
			public readonly int InterEdgeIndex;
			/// <summary>
			/// p3K6 sets these fields around MoveToParent so that parent lookups see the parent
			/// being assigned.
			/// </summary>
			internal zaldaNia.Graph.INode pendingParent;
			internal zaldaNia.Graph.INode movingNode;
			/// <summary>
			/// These fields record where a group moved to the front by MoveToParent used to be. The
			/// next MoveToParent on that same group puts it back below the saved sibling.
			/// </summary>
			private DV0m savedNext;
			private DV0m savedGroup;
			public NestingNodeStrategy(O3K4 manager) : base(manager, manager.y3j7()) {
				if (manager.G3jC() == tgAh.NodesAndEdges) {
					// With NodesAndEdges, the top level is a group under NodeGroup stored under
					// the null key, so top-level nodes and the edges between them get slots. With
					// Nodes, GetSubGroup maps the null parent straight to NodeGroup.
					groupsByItem[null] = manager.NodeGroup.AddGroup();
				}
				graph.G0oq(this.OnParentChanged);
				graph.r0r3(this.OnNodeRemoved);
				graph.b0oU(this.OnGroupStateChanged);
				int index = Math.Max(MainIndex, Math.Max(PortIndex, LabelIndex)) + 1;
				if (manager.G3jC() == tgAh.NodesAndEdges) {
					EdgeIndex = index++;
				}
				childIndex = index++;
				if (manager.G3jC() == tgAh.NodesAndEdges) {
					InterEdgeIndex = index;
				}
			}

			/// <summary>
			/// Before the removed node's group goes away, its contents are moved out. With
			/// NodesAndEdges they go into the parent's matching slots. Otherwise they are flattened
			/// next to the group. Then the group and both map entries are removed.
			/// </summary>
			private void OnNodeRemoved(object sender, Q3SW args) {
				uVeZ group = groupsByItem[args.Item];
				if (group != null) {
					if (manager.nestingPolicy != tgAh.NodesAndEdges) {
						MoveContentOut(group, args);
					} else {
						MoveContentToParent(group, args);
					}
					group.Remove();
					groupsByItem.H3Yj(args.Item);
					itemsByGroup.H3Yj(group);
				}
			}

			/// <summary>
			/// Children in slot i move into slot i of args.Parent's group. The exception is the
			/// child-node slot: its groups are stacked directly above the removed group, in order,
			/// so they keep its position. next is read before each move because moving a child
			/// changes its Next.
			/// </summary>
			private void MoveContentToParent(uVeZ group, Q3SW args) {
				DV0m previous = group;
				for (int i = 0; i < group.Count; i++) {
					uVeZ subGroup = (uVeZ) group[i];
					uVeZ target = GetSubGroup(args.Parent, i);
					DV0m child = subGroup.First;
					while (child != null) {
						DV0m next = child.Next;
						if (i == childIndex) {
							child.Above(previous);
							previous = child;
						} else {
							child.Group = target;
						}
						child = next;
					}
				}
			}

			/// <summary>
			/// The children of every slot are stacked, in order, directly above the removed group.
			/// Children of the group that are not groups are skipped.
			/// </summary>
			private void MoveContentOut(uVeZ group, Q3SW args) {
				DV0m previous = group;
				for (DV0m subGroup = group.First; subGroup != null; subGroup = subGroup.Next) {
					if (!(subGroup is uVeZ)) {
						continue;
					}
					DV0m child = ((uVeZ) subGroup).First;
					while (child != null) {
						DV0m next = child.Next;
						child.Above(previous);
						previous = child;
						child = next;
					}
				}
			}

			/// <summary>
			/// Uses the parent the graph now reports.
			/// </summary>
			private void OnParentChanged(object sender, Q3SW args) {
				zaldaNia.Graph.INode node = args.Item;
				MoveToParent(node, graph.X0jD(node));
			}

			/// <summary>
			/// Runs only when node labels and ports both use separate layers, so group existence
			/// depends only on graph.z0jh. If u3SE holds and the node has a group, the group is
			/// dissolved. When it sits in its expected parent, its main slot's visuals move out
			/// above it and no reinstall follows. Otherwise, a node that has a visual but no group
			/// gets one, and it is reinstalled only if creation fails.
			/// </summary>
			private void OnGroupStateChanged(object sender, Q3SW args) {
				if (manager.y3j7() != KgAO.SeparateLayer || manager.C3jA() != vgAN.SeparateLayer) {
					return;
				}
				bool reinstall = true;
				if (args.u3SE()) {
					uVeZ group = groupsByItem[args.Item];
					if (group != null) {
						if (group.Group == GetParentGroup(args.Item)) {
							uVeZ mainGroup = GroupingStrategy.GetChildGroup(group, MainIndex);
							DV0m previous = group;
							DV0m child;
							while ((child = mainGroup.First) != null) {
								child.Above(previous);
								previous = child;
							}
							reinstall = false;
						}
						group.Remove();
						groupsByItem.H3Yj(args.Item);
						itemsByGroup.H3Yj(group);
					}
				} else if (groupsByItem[args.Item] != null) {
					reinstall = false;
				} else if (manager.c0OL(args.Item) != null) {
					reinstall = CreateItemGroup(args.Item) == null;
				}
				UpdateVisuals(args.Item, reinstall, true);
			}

			/// <summary>
			/// First restores a group that an earlier call parked. The node's group then moves into
			/// the new parent's child slot. If that slot cannot be had and this is the node being
			/// moved through p3K6, the group goes to the front of its current parent, and its old
			/// next sibling is saved. A node without its own group is reinstalled. In both cases,
			/// edges of the node and its descendants are refreshed.
			/// </summary>
			internal void MoveToParent(zaldaNia.Graph.INode node, zaldaNia.Graph.INode parent) {
				uVeZ group = groupsByItem[node];
				if (savedNext != null && savedGroup == group) {
					group.Below(savedNext);
				}
				savedNext = null;
				savedGroup = null;
				if (group != null) {
					uVeZ parentGroup = GetSubGroup(parent, childIndex);
					if (parentGroup != null) {
						group.Group = parentGroup;
					} else if (node == movingNode) {
						savedNext = group.Next;
						savedGroup = group;
						group.ToFront();
					}
					UpdateVisuals(node, manager.K3K2.fg1S != null, true);
					return;
				}
				UpdateVisuals(node, true, true);
			}

			/// <summary>
			/// Only nodes in the graph (BSo8) get a group, and other nodes yield null. The group is
			/// added in the parent's child slot and recorded in both maps. An existing visual then
			/// moves into the main slot. If the visual was a sibling in that parent, the group
			/// first takes its place directly above it.
			/// </summary>
			protected override uVeZ CreateItemGroup(GxZi item) {
				zaldaNia.Graph.INode node = item as zaldaNia.Graph.INode;
				if (graph.BSo8(node)) {
					DV0m visual = manager.c0OL(item);
					uVeZ parentGroup = GetParentGroup(item);
					uVeZ group = parentGroup.AddGroup();
					if (manager.r3jX()) {
						group.UserObject = item;
					}
					groupsByItem[node] = group;
					itemsByGroup[group] = node;
					if (visual != null) {
						if (visual.Group == parentGroup) {
							group.Above(visual);
						}
						visual.Group = GroupingStrategy.GetChildGroup(group, MainIndex);
					}
					UpdateVisuals(node, false, false);
					return group;
				}
				return null;
			}

			/// <summary>
			/// Returns the child slot of the parent's group, using pendingParent for the node being
			/// moved. Because GetSubGroup creates groups on demand, groups for the ancestors may be
			/// created along the way.
			/// </summary>
			protected override uVeZ GetParentGroup(GxZi item) {
				zaldaNia.Graph.INode node = item as zaldaNia.Graph.INode;
				zaldaNia.Graph.INode parent = movingNode == node ? pendingParent : graph.X0jD(node);
				return GetSubGroup(parent, childIndex);
			}

			/// <summary>
			/// Never for null under the Nodes policy, where NodeGroup stands in for the root.
			/// Always when ports or node labels sit at their owner, because those slots must exist.
			/// Otherwise only where graph.z0jh holds for the node.
			/// </summary>
			protected override bool ShouldCreateItemGroup(GxZi item) {
				if (item == null && manager.G3jC() == tgAh.Nodes) {
					return false;
				}
				if (manager.y3j7() == KgAO.AtOwner || manager.C3jA() == vgAN.AtOwner) {
					return true;
				}
				return manager.Graph.z0jh((zaldaNia.Graph.INode)item);
			}

			/// <summary>
			/// Under the Nodes policy, the root's child slot is NodeGroup itself.
			/// </summary>
			public override uVeZ GetSubGroup(GxZi item, int index) {
				if (item == null && manager.G3jC() == tgAh.Nodes && index == childIndex) {
					return this.manager.NodeGroup;
				}
				uVeZ result = base.GetSubGroup(item, index);
				if (result == null && item != null && item is zaldaNia.Graph.INode) {
					base.GetSubGroup(manager.graph.X0jD((zaldaNia.Graph.INode)item), index);
				}
				return result;
			}

			/// <summary>
			/// The root group under the null key is removed before the maps are cleared, and then
			/// the handlers are detached.
			/// </summary>
			public override void Cleanup() {
				uVeZ rootGroup;
				if ((rootGroup = groupsByItem[null]) != null) {
					rootGroup.Remove();
				}

				base.Cleanup();
				graph.m0oO(this.OnParentChanged);
				graph.d0rV(this.OnNodeRemoved);
				graph.g0oN(this.OnGroupStateChanged);
			}

			/// <summary>
			/// Refreshes the node, when asked, and the edges at it. If includeChildren is set and
			/// the node has children, the whole subtree is walked with a stack, and a set keeps
			/// each node and edge to one update. Otherwise list stays null, and the loop handles
			/// just this node once.
			/// </summary>
			private void UpdateVisuals(zaldaNia.Graph.INode node, bool reinstallNode, bool includeChildren) {
				if (!manager.graph.BSo8(node)) {
					return;
				}
				if (reinstallNode) {
					manager.K3K2.N0OV(node);
				}
				qg1c<txO9> edgeManager = manager.h3KJ;
				bool flag = includeChildren && manager.graph.j0jn(node).Count != 0;
				List<zaldaNia.Graph.INode> list = flag ?
				       (new List<zaldaNia.Graph.INode>{node}) : null;
				System.Collections.Generic.ISet<GxZi> set = flag ? new System.Collections.Generic.HashSet<GxZi>() : null;
				while (list == null || list.Count > 0) {
					zaldaNia.Graph.INode item;
					if (list != null) {
						item = list[list.Count - 1];
						list.RemoveAt(list.Count - 1);
						if (set.Contains(item)) {
							continue;
						}
						set.Add(item);
					} else {
						item = node;
					}
					foreach (txO9 edge in manager.graph.D0lF(item, Hxv2.All)) {
						if (set != null) {
							if (set.Contains(edge)) {
								continue;
							}
							set.Add(edge);
						}
						edgeManager.N0OV(edge);
						// Further edges are chased only once edge-to-edge connections have been
						// seen and the edge owns ports.
						if (!manager.hasEdgeToEdgeConnections || edge.S0yk.Count == 0) {
							continue;
						}
						// Walks edges linked through ports transitively, keeping a stack of edges.
						// The edge's own end ports start as visited, so for this first edge only
						// the ports it owns are followed.
						List<txO9> pendingEdges = new List<txO9>{edge};
						System.Collections.Generic.HashSet<YxZ2> visitedPorts = new System.Collections.Generic.HashSet<YxZ2>{
							edge.SourcePort, edge.TargetPort
						};
						while (pendingEdges.Count > 0) {
							txO9 edge2 = pendingEdges[pendingEdges.Count - 1];
							pendingEdges.RemoveAt(pendingEdges.Count - 1);
							UpdateEdgesAtPort(edge2.SourcePort, visitedPorts, pendingEdges, edgeManager);
							UpdateEdgesAtPort(edge2.TargetPort, visitedPorts, pendingEdges, edgeManager);
							// These are ports owned by the edge being expanded.
							foreach (YxZ2 port in edge2.S0yk) {
								UpdateEdgesAtPort(port, visitedPorts, pendingEdges, edgeManager);
							}
						}
					}
					if (list == null) {
						break;
					}
					list.AddRange(manager.graph.j0jn(item));
				}
			}

			/// <summary>
			/// Each port is handled once. Every edge at it is updated and pushed for further
			/// expansion. The enumerator is disposed even if an update throws.
			/// </summary>
			private void UpdateEdgesAtPort(YxZ2 port, System.Collections.Generic.ICollection<YxZ2> visitedPorts, System.Collections.Generic.ICollection<txO9> pendingEdges, qg1c<txO9> edgeManager) {
				if (visitedPorts.Contains(port)) {
					return;
				}
				visitedPorts.Add(port);
				System.Collections.Generic.IEnumerator<txO9> enumerator = manager.graph.D0lF(port, Hxv2.All).GetEnumerator();
				try {
					while (enumerator.MoveNext()) {
						txO9 edge = enumerator.Current;
						pendingEdges.Add(edge);
						edgeManager.N0OV(edge);
					}
				} finally {
					enumerator.Dispose();
				}
			}

		}

		/// <summary>
		/// Puts group nodes into one group per nesting depth and all other nodes into the node group.
		/// </summary>
		private class LayeredGroupNodeStrategy : GroupingStrategy {
			/// <summary>
			/// layerGroups[d] holds the group nodes at nesting depth d. These groups are added
			/// under GroupNodeGroup in depth order as deeper levels appear.
			/// </summary>
			private readonly System.Collections.Generic.List<uVeZ> layerGroups;
			private zaldaNia.Graph.INode pendingParent;
			private zaldaNia.Graph.INode movingNode;
			/// <summary>
			/// All three graph events lead to Update.
			/// </summary>
			public LayeredGroupNodeStrategy([Fxfb] O3K4 manager) : base(manager, manager.y3j7()) {
				layerGroups = new System.Collections.Generic.List<uVeZ>();
				graph.G0oq(this.OnNodeChanged);
				graph.r0r3(this.OnNodeChanged);
				graph.b0oU(this.OnNodeChanged);
			}
			/// <summary>
			/// A group is recorded only when the node has a parent group to create it in.
			/// </summary>
			protected override uVeZ CreateItemGroup(GxZi item) {
				uVeZ result = this.CreateGroup(item as zaldaNia.Graph.INode);
				if (result != null) {
					groupsByItem[item] = result;
					itemsByGroup[result] = item;
				}
				return result;
			}

			/// <summary>
			/// Nodes not in the graph yield null. Nodes where graph.z0jh is false go to NodeGroup.
			/// The rest go to the layer group for their depth, created as needed. Example: depth 2
			/// with one layer group adds two more.
			/// </summary>
			protected override uVeZ GetParentGroup(GxZi item) {
				if (graph.BSo8(item)) {
					if (!graph.z0jh(item as zaldaNia.Graph.INode)) {
						return manager.NodeGroup;
					}
					int depth = GetDepth(item as zaldaNia.Graph.INode);
					while (layerGroups.Count <= depth) {
						layerGroups.Add(manager.GroupNodeGroup.AddGroup());
					}
					return layerGroups[depth];
				}
				return null;
			}

			/// <summary>
			/// Per-node groups exist only to hold port or node label slots.
			/// </summary>
			protected override bool ShouldCreateItemGroup(GxZi item) {
				return this.manager.y3j7() == KgAO.AtOwner || manager.C3jA() == vgAN.AtOwner;
			}

			private uVeZ CreateGroup([Fxfb] zaldaNia.Graph.INode node) {
				uVeZ GroupContent = GetParentGroup(node);
				if (GroupContent != null) {
					uVeZ result = GroupContent.AddGroup();
					if (manager.r3jX()) {
						result.UserObject = node;
					}
					return result;
				}
				return null;
			}

			/// <summary>
			/// Counts the steps to the top, using the pending parent of a node being moved. A
			/// top-level node has depth 0 and its child has depth 1.
			/// </summary>
			private int GetDepth([Fxfb] zaldaNia.Graph.INode node) {
				int result = -1;
				zaldaNia.Graph.INode current = node;
				while (current != null) {
					result++;
					current = this.movingNode == current ? this.pendingParent : graph.X0jD(current);
				}
				return result;
			}

			public void MoveToParent(zaldaNia.Graph.INode node, zaldaNia.Graph.INode parent) {
				movingNode = node;
				pendingParent = parent;
				Update(node);
				movingNode = pendingParent = null;
			}

			private void OnNodeChanged(object sender, Q3SW args) {
				Update(args.Item);
			}

			/// <summary>
			/// Without per-node groups, the visual moves into the correct parent group. It is
			/// reinstalled instead when it already sits there or no parent group exists. With
			/// per-node groups, a node no longer in the graph loses its group. A changed parent
			/// group moves the group, reinstalls the node and recurses into the children, whose
			/// depth has changed as well.
			/// </summary>
			private void Update(zaldaNia.Graph.INode node) {
				if (!ShouldCreateItemGroup(node)) {
					DV0m visual = manager.c0OL(node);
					if (visual == null) {
						return;
					}
					uVeZ parentGroup = GetParentGroup(node);
					if (visual.Group != parentGroup && parentGroup != null) {
						visual.Group = parentGroup;
						return;
					}
					manager.K3K2.N0OV(node);
					return;
				}
				uVeZ group = groupsByItem[node];
				uVeZ newParentGroup = GetParentGroup(node);
				if (newParentGroup == null) {
					group.Remove();
					groupsByItem.H3Yj(node);
					itemsByGroup.H3Yj(group);
					return;
				}
				if (newParentGroup == group.Group) {
					return;
				}
				group.Group = newParentGroup;
				manager.K3K2.N0OV(node);
				foreach (zaldaNia.Graph.INode child in graph.j0jn(node)) {
					Update(child);
				}
			}

			/// <summary>
			/// Also removes the depth groups and detaches all three handlers.
			/// </summary>
			public override void Cleanup() {
				base.Cleanup();
				foreach (uVeZ layerGroup in layerGroups) {
					layerGroup.Remove();
				}
				layerGroups.Clear();
				graph.m0oO(this.OnNodeChanged);
				graph.d0rV(this.OnNodeChanged);
				graph.g0oN(this.OnNodeChanged);
			}
		}

		/// <summary>
		/// Puts all nodes into the node group.
		/// </summary>
		private class FlatNodeStrategy : GroupingStrategy {
			/// <summary>
			/// Placement never depends on the parent, so only node removal is observed.
			/// </summary>
			public FlatNodeStrategy(O3K4 manager) : base(manager, manager.y3j7()) {
				graph.r0r3(this.OnNodeRemoved);
			}

			private void OnNodeRemoved(object sender, Q3SW args) {
				uVeZ group = groupsByItem[args.Item];
				if (group != null) {
					group.Remove();
					groupsByItem.H3Yj(args.Item);
					itemsByGroup.H3Yj(group);
				}
			}

			/// <summary>
			/// Per-node groups are always created in NodeGroup.
			/// </summary>
			protected override uVeZ CreateItemGroup(GxZi item) {
				uVeZ result = this.manager.NodeGroup.AddGroup();
				if (manager.r3jX()) {
					result.UserObject = item;
				}
				groupsByItem[item] = result;
				itemsByGroup[result] = item;
				return result;
			}

			protected override uVeZ GetParentGroup(GxZi item) {
				return manager.NodeGroup;
			}

			protected override bool ShouldCreateItemGroup(GxZi item) {
				return manager.y3j7() == KgAO.AtOwner || manager.C3jA() == vgAN.AtOwner;
			}

			public override void Cleanup() {
				base.Cleanup();
				graph.d0rV(this.OnNodeRemoved);
			}
		}

		/// <summary>
		/// Places edges in the edge group or, when edges are nested, in the group of the nodes they connect.
		/// </summary>
		private class EdgeStrategy : GroupingStrategy {
			/// <summary>
			/// Slots are reserved according to the edge label policy.
			/// </summary>
			public EdgeStrategy(O3K4 manager) : base(manager, manager.u3jI()) {
				graph.x0rf(this.OnEdgeRemoved);
			}

			/// <summary>
			/// Drops the removed edge's own group and both map entries.
			/// </summary>
			private void OnEdgeRemoved(object sender, c3SV args) {
				uVeZ group = groupsByItem[args.Item];
				if (group != null) {
					group.Remove();
					groupsByItem.H3Yj(args.Item);
					itemsByGroup.H3Yj(group);
				}
			}

			/// <summary>
			/// Unlike the base method, an existing group is moved into the current parent group on
			/// every lookup, because that parent depends on the present nesting of the end nodes.
			/// </summary>
			public override uVeZ GetItemGroup(GxZi item) {
				uVeZ rl;
				if ((rl = groupsByItem[item]) != null) {
					uVeZ rr = GetParentGroup(item);
					if (rl.Group != rr) {
						rl.Group = rr;
					}
				} else if (ShouldCreateItemGroup(item)) {
					rl = CreateItemGroup(item);
				}
				return rl;
			}

			/// <summary>
			/// An edge not in the graph gets the shared EdgeGroup, and nothing is recorded for it.
			/// </summary>
			protected override uVeZ CreateItemGroup(GxZi item) {
				txO9 edge = item as txO9;
				if (graph.BSo8(edge)) {
					uVeZ group;
					groupsByItem[edge] = group = GetParentGroup(item).AddGroup();
					itemsByGroup[group] = edge;
					if (manager.r3jX()) {
						group.UserObject = item;
					}
					return group;
				} else {
					return manager.EdgeGroup;
				}
			}

			/// <summary>
			/// Outside NodesAndEdges nesting, every edge uses EdgeGroup. A self-loop uses its
			/// node's parent's edge slot. An edge whose ends share a parent uses that parent's edge
			/// slot. Other edges use the inter-edge slot of the common ancestor that zxzq finds. A
			/// node being moved counts with its pending parent.
			/// </summary>
			protected override uVeZ GetParentGroup(GxZi item) {
				txO9 edge = item as txO9;
				if (manager.G3jC() != tgAh.NodesAndEdges || NestingStrategy == null) {
					return manager.EdgeGroup;
				}
				NestingNodeStrategy nesting = NestingStrategy;
				zaldaNia.Graph.INode source = Xx6i.wx61(edge);
				zaldaNia.Graph.INode target = Xx6i.wx6k(edge);
				if (source != null && target != null) {
					if (source == target) {
						return nesting.GetSubGroup(graph.X0jD(source), nesting.EdgeIndex);
					}
					zaldaNia.Graph.INode sourceParent = nesting.movingNode == source ? nesting.pendingParent : graph.X0jD(source);
					zaldaNia.Graph.INode targetParent = nesting.movingNode == target ? nesting.pendingParent : graph.X0jD(target);
					if (sourceParent == targetParent) {
						return nesting.GetSubGroup(sourceParent, nesting.EdgeIndex);
					}
					zaldaNia.Graph.INode ancestor = zxzq.yxzO(graph).Exz9(new zaldaNia.Graph.INode[]{source, target});
					return nesting.GetSubGroup(ancestor, nesting.InterEdgeIndex);
				}
				// At least one end is not a node, so the flag is set and ports are followed
				// through the edges that own them until node owners are found. Example: an edge
				// from node A to a port on edge E, where E runs from A to B, collects A and B. One
				// end node uses its parent's edge slot. Several use their common ancestor's
				// inter-edge slot. None falls back to EdgeGroup.
				manager.hasEdgeToEdgeConnections = true;
				J3Mk<YxZ2> visitedPorts = new J3Mk<YxZ2>{edge.SourcePort, edge.TargetPort};
				List<YxZ2> pendingPorts = new List<YxZ2>{edge.SourcePort, edge.TargetPort};
				J3Mk<zaldaNia.Graph.INode> endNodes = new J3Mk<zaldaNia.Graph.INode>();
				while (pendingPorts.Count != 0) {
					YxZ2 port = pendingPorts[pendingPorts.Count - 1];
					pendingPorts.RemoveAt(pendingPorts.Count - 1);
					txO9 ownerEdge = port.Owner as txO9;
					if (ownerEdge != null) {
						if (!visitedPorts.Contains(ownerEdge.SourcePort)) {
							visitedPorts.Add(ownerEdge.SourcePort);
							pendingPorts.Add(ownerEdge.SourcePort);
						}
						if (!visitedPorts.Contains(ownerEdge.TargetPort)) {
							visitedPorts.Add(ownerEdge.TargetPort);
							pendingPorts.Add(ownerEdge.TargetPort);
						}
					} else {
						zaldaNia.Graph.INode ownerNode = port.Owner as zaldaNia.Graph.INode;
						if (ownerNode != null) {
							endNodes.Add(ownerNode);
						}
					}
				}
				if (endNodes.Count == 1) {
					return nesting.GetSubGroup(graph.X0jD(System.Linq.Enumerable.First<zaldaNia.Graph.INode>(endNodes)), nesting.EdgeIndex);
				}
				if (endNodes.Count != 0) {
					zaldaNia.Graph.INode commonAncestor = zxzq.yxzO(graph).TxzQ(endNodes);
					return nesting.GetSubGroup(commonAncestor, nesting.InterEdgeIndex);
				}
				return manager.EdgeGroup;
			}

			/// <summary>
			/// Edge groups are needed only for edge label or port slots at the edge.
			/// </summary>
			protected override bool ShouldCreateItemGroup(GxZi item) {
				return manager.u3jI() == KgAO.AtOwner || manager.C3jA() == vgAN.AtOwner;
			}

			/// <summary>
			/// This is null unless the node strategy is the nesting one. Reading it may create the
			/// node strategy.
			/// </summary>
			private NestingNodeStrategy NestingStrategy {
				get {
					return this.manager.GetNodeStrategy() as NestingNodeStrategy;
				}
			}

			public override void Cleanup() {
				base.Cleanup();
				graph.y0rd(this.OnEdgeRemoved);
			}
		}

		/// <summary>
		/// Puts ports into the port group or into the group of their owner.
		/// </summary>
		private class PortStrategy : GroupingStrategy {
			/// <summary>
			/// Only port removal is observed.
			/// </summary>
			public PortStrategy(O3K4 manager) : base(manager, manager.i3jv()) {
				graph.z0oV(this.OnPortRemoved);
			}

			private void OnPortRemoved(object sender, T3Sl args) {
				uVeZ group = groupsByItem[args.Item];
				if (group != null) {
					group.Remove();
					groupsByItem.H3Yj(args.Item);
					itemsByGroup.H3Yj(group);
				}
			}

			/// <summary>
			/// A port not in the graph gets the shared PortGroup, and nothing is recorded for it.
			/// </summary>
			protected override uVeZ CreateItemGroup(GxZi item) {
				YxZ2 port = item as YxZ2;
				if (this.graph.BSo8(port)) {
					uVeZ result;
					groupsByItem[port] = result = GetParentGroup(item).AddGroup();
					itemsByGroup[result] = port;
					if (manager.r3jX()) {
						result.UserObject = item;
					}
					return result;
				} else {
					return manager.PortGroup;
				}
			}

			/// <summary>
			/// With ports AtOwner, the owner's port slot is used, taken from the edge or node
			/// strategy. Example: with separate labels, a node's ports sit in slot 1 of the node's
			/// group.
			/// </summary>
			protected override uVeZ GetParentGroup(GxZi item) {
				YxZ2 port = item as YxZ2;
				if (manager.C3jA() != vgAN.AtOwner) {
					return manager.PortGroup;
				}
				GroupingStrategy ownerStrategy = null;
				if (port.Owner is txO9) {
					ownerStrategy = manager.GetEdgeStrategy();
				} else if (port.Owner is zaldaNia.Graph.INode) {
					ownerStrategy = manager.GetNodeStrategy();
				}
				return ownerStrategy.GetSubGroup(port.Owner, ownerStrategy.PortIndex);
			}

			/// <summary>
			/// A port gets its own group only to hold its labels when port labels are AtOwner.
			/// </summary>
			protected override bool ShouldCreateItemGroup(GxZi item) {
				return this.manager.i3jv() == KgAO.AtOwner;
			}

			public override void Cleanup() {
				base.Cleanup();
				graph.D0og(this.OnPortRemoved);
			}
		}

		/// <summary>
		/// Puts labels into the label group of their kind or into the group of their owner.
		/// </summary>
		private class LabelStrategy : GroupingStrategy {
			/// <summary>
			/// Labels never get a group of their own, because ShouldCreateItemGroup is false and
			/// CreateItemGroup returns null. Only GetParentGroup matters, reached through
			/// GetMainGroup.
			/// </summary>
			public LabelStrategy(O3K4 manager) : base(manager, KgAO.SeparateLayer) {
			}

			protected override uVeZ CreateItemGroup(GxZi item) {
				return null;
			}

			/// <summary>
			/// A label goes into its owner kind's label layer group unless that kind's label policy
			/// is AtOwner. In that case it goes into the owner's label slot, and owner groups are
			/// created as needed. Labels of other owners fall back to the canvas's fxIn.
			/// </summary>
			protected override uVeZ GetParentGroup(GxZi item) {
				sxyv label = item as sxyv;
				GroupingStrategy ownerStrategy = null;
				KgAO policy = KgAO.SeparateLayer;
				if (label.Owner is txO9) {
					ownerStrategy = this.manager.GetEdgeStrategy();
					policy = this.manager.u3jI();
				} else if (label.Owner is zaldaNia.Graph.INode) {
					ownerStrategy = this.manager.GetNodeStrategy();
					policy = this.manager.y3j7();
				} else if (label.Owner is YxZ2) {
					ownerStrategy = this.manager.GetPortStrategy();
					policy = this.manager.i3jv();
				}
				if (policy != KgAO.AtOwner) {
					if (label.Owner is txO9) {
						return manager.EdgeLabelGroup;
					}
					if (label.Owner is zaldaNia.Graph.INode) {
						return manager.NodeLabelGroup;
					}
					if (label.Owner is YxZ2) {
						return manager.PortLabelGroup;
					}
					return manager.canvasControl.fxIn;
				}
				return ownerStrategy.GetSubGroup(label.Owner, ownerStrategy.LabelIndex);
			}

			protected override bool ShouldCreateItemGroup(GxZi item) {
				return false;
			}
		}

		/// <summary>
		/// The group for each visual comes from Callback. After an item is added (J01f) or updated
		/// (N0OV), the manager checks the item's placement.
		/// </summary>
		private class CallbackItemManager<TItem> : qg1c<TItem> where TItem : class, GxZi {
			private O3K4 manager;
			private System.Func<TItem, uVeZ> callback;

			public O3K4 Manager {
				get {
					return manager;
				}
				set {
					manager = value;
				}
			}

			public System.Func<TItem, uVeZ> Callback {
				get {
					return callback;
				}
				set {
					callback = value;
				}
			}

			protected override uVeZ D0Oo(TItem item) {
				return Callback(item);
			}

			public override void J01f(TItem item) {
				base.J01f(item);
				UpdateGroup(item);
			}

			public override void N0OV(TItem item) {
				base.N0OV(item);
				UpdateGroup(item);
			}

			/// <summary>
			/// Only when fg1S is set, the item's visual is compared with what Manager.q0Oy returns.
			/// If they differ, target's parent group, the item and target are passed to Xg13.
			/// </summary>
			private void UpdateGroup(TItem item) {
				if (this.fg1S != null) {
					DV0m visual = c0OL(item);
					DV0m target = Manager.q0Oy(item);
					if (visual != target) {
						Xg13(target.Group, item, target);
					}
				}
			}
		}
		#endregion
	}
}
