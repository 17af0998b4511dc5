/*
 * Lays out a graph with nested groups hierarchically by running the inherited layered layout once
 * per group level, from the innermost groups outward. For each level, LayoutGroup hides everything
 * outside the level and replaces edges that cross group borders with temporary edges to group
 * nodes and to zero-size dummy nodes placed in the first and last layer. It then hands the result
 * to the base layout through the installed LayoutDelegate. After each level, the temporary edges'
 * routes are stored as relative bend lists and port offsets in per-edge EdgeInfo records, which
 * DoLayout later turns back into absolute coordinates with MoveGroupContent and RestoreEdgePaths.
 * When global sequencing is on and the controller has sequencing disabled, a dry run with
 * MementoLayoutDelegate first records the sequencing of every level into a memento.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

#pragma warning disable 0168
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// This class performs a hierarchic layout style.
	/// </summary>
	public class GroupingLayouter : HierarchicLayouter
	{
		/// <summary>
		/// Key under which the sequencing memento is stored in the DataMap memento, both in the
		/// fresh memento built by DoLayout and when merged into an existing one.
		/// </summary>
		private const string SequencerMementoKey = "y.layout.hierarchic.MementoSequencer.SequencerMemento";

		/// <summary>
		/// Key of the layering memento in the same DataMap; it is merged only when the layering
		/// phase was disabled.
		/// </summary>
		private const string LayerMementoKey = "y.layout.hierarchic.MementoLayerer.LayerMemento";

		/// <summary>
		/// Group structure of the graph being laid out; built at the start of a grouped DoLayout
		/// and disposed in its finally block.
		/// </summary>
		private GroupHierarchy groupHierarchy;

		/// <summary>
		/// Installed as the base class's layerer, sequencer and drawer; it holds the real
		/// components and adds the placement of dummy nodes in the outer layers.
		/// </summary>
		private GroupingLayouter.LayoutDelegate layoutDelegate;

		/// <summary>
		/// Hides the nodes outside the current level during LayoutGroup; they are unhidden before
		/// it returns.
		/// </summary>
		private GraphHider graphHider;

		private LayoutGraph graph;

		/// <summary>
		/// Holds an EdgeInfo for each original edge, but for edges created by LayoutGroup it maps
		/// the created edge to the original Edge that it stands for.
		/// </summary>
		private IEdgeMap edgeInfoMap;

		/// <summary>
		/// Holds a GroupInfo for each node, with a group's computed content bounds and the labels
		/// of edges routed inside it.
		/// </summary>
		private INodeMap groupInfoMap;

		private INodeMap auxiliaryNodeMap;

		/// <summary>
		/// Scratch map reused by LayoutDelegate.ApplyGivenLayers to store connected-component
		/// indices; it is internal so the nested delegate can reach it.
		/// </summary>
		internal INodeMap layerMap;

		/// <summary>
		/// Receive port constraints for edges created by LayoutGroup; each map is passed to a
		/// DataProviderWrapper bound to the matching port constraint key, whose WrappedProvider is
		/// kept in sourcePortProvider or targetPortProvider and used to read the constraints of
		/// original edges.
		/// </summary>
		private IEdgeMap sourcePortMap;

		private IEdgeMap targetPortMap;

		/// <summary>
		/// Group ids for created edges; set only when the graph supplies both source and target
		/// group id providers.
		/// </summary>
		private IEdgeMap sourceGroupIdMap;

		private IEdgeMap targetGroupIdMap;

		private IDataAccessor sourcePortProvider;

		private IDataAccessor targetPortProvider;

		private IDataAccessor sourceGroupIdProvider;

		private IDataAccessor targetGroupIdProvider;

		/// <summary>
		/// Marks each original node as normal and each dummy created in LayoutGroup as a dummy;
		/// registered under NodeTypeMapKey for the duration of DoLayout.
		/// </summary>
		private INodeMap nodeTypeMap;

		/// <summary>
		/// Ids for dummy nodes and created edges, composed with ObjectPair from a key string and
		/// the ids of the elements and groups involved; null unless DoLayout installed the id
		/// wrappers.
		/// </summary>
		private INodeMap nodeIdMap;

		private IEdgeMap edgeIdMap;

		/// <summary>
		/// Id providers of the graph: either supplied by the caller, or identity maps created by
		/// DoLayout when global sequencing is active.
		/// </summary>
		private IDataAccessor nodeIds;

		private IDataAccessor edgeIds;

		/// <summary>
		/// Label map for created edges, present only when the graph has an edge label layout
		/// provider; it receives the label arrays split by AssignEdgeLabels.
		/// </summary>
		private IEdgeMap edgeLabelMap;

		/// <summary>
		/// Computes a group's bounds from its laid-out children; it defaults to
		/// MinimumNodeSizeBoundsCalculator.
		/// </summary>
		private IGroupBoundsCalculator groupBoundsCalculator;

		/// <summary>
		/// Stage that LayoutGroup calls to lay out a level; normally a MementoAdapter, swapped for
		/// a MementoLayoutDelegate while CreateSequencerMemento records.
		/// </summary>
		private ILayoutStage layoutStage;

		/// <summary>
		/// When true, DoLayout ensures node and edge ids and may record a sequencing memento across
		/// all group levels.
		/// </summary>
		private bool globalSequencingActive;

		private bool strongPortsScalingActive = true;

		public GroupingLayouter()
		{
			// The default stage runs the inherited layout directly, bypassing this class's
			// DoLayout, so a level is not split into groups again.
			layoutStage = new MementoAdapter(this);

			ExtraOptimizationActive = false;
			globalSequencingActive = true;

			layoutDelegate = new LayoutDelegate(this);
			groupBoundsCalculator = new MinimumNodeSizeBoundsCalculator();
			// The delegate takes over the components the base class already holds and is then
			// installed in their place, so the base layout calls through it; the property
			// overrides below keep this arrangement when a component is replaced.
			layoutDelegate.layerer = base.Layerer;
			layoutDelegate.layerSequencer = base.LayerSequencer;
			layoutDelegate.drawer = base.Drawer;
			
			base.Layerer = layoutDelegate;
			base.LayerSequencer = layoutDelegate;
			base.Drawer = layoutDelegate;
		}

		protected virtual GroupHierarchy Grouping
		{
			get { return groupHierarchy; }
		}

		/// <summary>
		/// Any graph is accepted; DoLayout passes flat graphs to the base layout with the wrapped
		/// components.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			return true;
		}

		public override void DoLayout(LayoutGraph g)
		{
			// A flat graph without memento state needs no group handling. The real components are
			// put back for one plain base run, and the delegate is reinstalled in finally even if
			// that run throws.
			if (!HasMementoState() && GroupHierarchy.IsFlat(g)) {
				try {
					base.LayerSequencer = layoutDelegate.layerSequencer;
					base.Layerer = layoutDelegate.layerer;
					base.Drawer = layoutDelegate.drawer;
					base.DoLayout(g);
				}
				finally {
					base.Layerer = layoutDelegate;
					base.Drawer = layoutDelegate;
					base.LayerSequencer = layoutDelegate;
				}
				return;
			}

			// Source and target group id providers must come as a pair; having exactly one of them
			// is rejected before any map is created.
			if ((g.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey) == null) != (g.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey) == null))
				throw new InvalidOperationException("No DataProvider " + (g.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey) == null ? ConverterDataKeys.SourceGroupIdDpKey : ConverterDataKeys.TargetGroupIdDpKey) + " bound to graph!");
			// Node and edge ids are checked as a pair only when they will be used, that is, with
			// memento state or with global sequencing.
			if ((HasMementoState() || GlobalSequencingActive) && (g.GetDataProvider(DataProviderKeys2.NodeIdDpKey) == null) != (g.GetDataProvider(DataProviderKeys2.EdgeIdDpKey) == null))
				throw new InvalidOperationException("No DataProvider " + (g.GetDataProvider(DataProviderKeys2.NodeIdDpKey) == null ? DataProviderKeys2.NodeIdDpKey : DataProviderKeys2.EdgeIdDpKey) + " bound to graph!");

			// Maps created from here on are disposed in the finally block below; the graph is kept
			// in a field for the helper methods.
			groupHierarchy = new GroupHierarchy(g);
			edgeInfoMap = g.CreateEdgeMap();
			groupInfoMap = g.CreateNodeMap();
			auxiliaryNodeMap = g.CreateNodeMap();
			layerMap = g.CreateNodeMap();
			nodeTypeMap = g.CreateNodeMap();
			graph = g;

			graphHider = new GraphHider(g);

			// Every original node starts as a normal node; the dummies created per level are
			// marked separately.
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				nodeTypeMap.Set(nc.Node, HierarchicLayouter.NormalNodeType);
			g.AddDataProvider(HierarchicLayouter.NodeTypeMapKey, nodeTypeMap);

			DataProviderWrapper labelWrapper;
			// The label wrapper exists only if the graph already has edge labels; otherwise
			// edgeLabelMap stays null and created edges get no labels.
			if (g.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey) == null) {
				labelWrapper = null;
			} else {
				edgeLabelMap = g.CreateEdgeMap();
				labelWrapper = new DataProviderWrapper((IDataAccessor)edgeLabelMap, (Graph)g, LabelLayoutKeys.EdgeLabelLayoutDpKey);
			}

			// Port wrappers are always created, so sourcePortMap and targetPortMap can be written
			// for created edges even when the graph supplies no port constraints.
			sourcePortMap = g.CreateEdgeMap();
			DataProviderWrapper sourcePortWrapper = new DataProviderWrapper((IDataAccessor)sourcePortMap, (Graph)g, ConverterDataKeys.SourcePortConstraintDpKey);
			sourcePortProvider = sourcePortWrapper.WrappedProvider;
			targetPortMap = g.CreateEdgeMap();
			DataProviderWrapper targetPortWrapper = new DataProviderWrapper((IDataAccessor)targetPortMap, (Graph)g, ConverterDataKeys.TargetPortConstraintDpKey);
			targetPortProvider = targetPortWrapper.WrappedProvider;

			DataProviderWrapper sourceGroupWrapper;
			DataProviderWrapper targetGroupWrapper;
			// Group id wrappers are created only when both providers exist; the providers
			// themselves keep serving the values of original edges.
			sourceGroupIdProvider = g.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey);
			if (sourceGroupIdProvider != null) {
				sourceGroupIdMap = g.CreateEdgeMap();
				sourceGroupWrapper = new DataProviderWrapper((IDataAccessor)sourceGroupIdMap, (Graph)g, ConverterDataKeys.SourceGroupIdDpKey);
				if ((targetGroupIdProvider = g.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey)) == null)
					throw new InvalidOperationException("No DataProvider " + ConverterDataKeys.TargetGroupIdDpKey + " bound to graph!");
				targetGroupIdMap = g.CreateEdgeMap();
				targetGroupWrapper = new DataProviderWrapper((IDataAccessor)targetGroupIdMap, (Graph)g, ConverterDataKeys.TargetGroupIdDpKey);
			} else {
				if (g.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey) != null)
					throw new InvalidOperationException("No DataProvider " + ConverterDataKeys.SourceGroupIdDpKey + " bound to graph!");
				targetGroupWrapper = null;
				sourceGroupWrapper = null;
			}

			nodeIds = g.GetDataProvider(DataProviderKeys2.NodeIdDpKey);
			edgeIds = g.GetDataProvider(DataProviderKeys2.EdgeIdDpKey);
			bool idsAdded = false;
			// Without caller-supplied ids, global sequencing gets identity ids, in which each node
			// and edge is its own id; idsAdded makes the finally block remove and dispose them.
			if (nodeIds == null && edgeIds == null && GlobalSequencingActive) {
				nodeIds = g.CreateNodeMap();
				for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next())
					((INodeMap)nodeIds).Set(nc.Node, nc.Node);
				edgeIds = g.CreateEdgeMap();
				for (IEdgeCursor ec = g.CreateEdgeCursor(); ec.Ok; ec.Next())
					((IEdgeMap)edgeIds).Set(ec.Edge, ec.Edge);
				g.AddDataProvider(DataProviderKeys2.NodeIdDpKey, nodeIds);
				g.AddDataProvider(DataProviderKeys2.EdgeIdDpKey, edgeIds);
				idsAdded = true;
			}

			DataProviderWrapper nodeIdWrapper = null;
			// The id wrappers are needed when ids exist and will be used; nodeIdMap and edgeIdMap
			// then receive ids for dummy nodes and created edges.
			if (nodeIds != null && (idsAdded || HasMementoState() || GlobalSequencingActive)) {
				nodeIdWrapper = new DataProviderWrapper((IDataAccessor)(nodeIdMap = g.CreateNodeMap()), (Graph)g, DataProviderKeys2.NodeIdDpKey);
			}

			DataProviderWrapper edgeIdWrapper = null;
			// Node and edge id wrappers must be installed together; either one alone throws.
			if (edgeIds != null && (idsAdded || HasMementoState() || GlobalSequencingActive)) {
				if (nodeIdWrapper == null)
					throw new InvalidOperationException("No DataProvider " + DataProviderKeys2.NodeIdDpKey + " bound to graph!");
				edgeIdWrapper = new DataProviderWrapper((IDataAccessor)(edgeIdMap = g.CreateEdgeMap()), (Graph)g, DataProviderKeys2.EdgeIdDpKey);
			} else if (nodeIdWrapper != null) {
				throw new InvalidOperationException("No DataProvider " + DataProviderKeys2.EdgeIdDpKey + " bound to graph!");
			}

			// Every node gets an empty GroupInfo and every edge an EdgeInfo. Their label arrays
			// are split before any level is laid out, because LayoutGroup reads them for created
			// edges.
			for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				GroupInfo groupInfo = new GroupInfo();
				groupInfoMap.Set(node, groupInfo);
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					EdgeInfo edgeInfo = new EdgeInfo();
					AssignEdgeLabels(edge, edgeInfo);
					edgeInfoMap.Set(edge, edgeInfo);
				}
			}

			try {
				ILayeringPhaseController controller = null;
				bool clearMemento;
				bool sequencingDisabled;
				object oldMemento;
				bool layeringEnabled;
				bool sequencingEnabled;
				// With global sequencing, the controller's memento and phase switches are saved so
				// they can be restored after LayoutGroup; clearMemento notes that no memento state
				// existed before.
				if (globalSequencingActive) {
					clearMemento = !HasMementoState();
					controller = MementoSupport;
					oldMemento = controller.Memento;
					layeringEnabled = controller.IsPhaseEnabled(LayoutPhase.Layering);
					sequencingEnabled = controller.IsPhaseEnabled(LayoutPhase.Sequencing);
					sequencingDisabled = !sequencingEnabled;
				} else {
					clearMemento = false;
					sequencingDisabled = false;
					oldMemento = null;
					sequencingEnabled = false;
					layeringEnabled = false;
				}

				// With sequencing disabled, a memento is first recorded for the whole hierarchy
				// with both phases switched off and merged into any existing memento; both phases
				// are then enabled for the real run.
				if (sequencingDisabled) {
					object newMemento = controller.CreateMemento();
					controller.Memento = newMemento;
					controller.SetPhaseEnabled(LayoutPhase.Layering, false);
					controller.SetPhaseEnabled(LayoutPhase.Sequencing, false);
					// Runs a dry pass over all levels that records the sequencing instead of
					// drawing.
					DataMap sequencerData = CreateSequencerMemento();
					SequencingCore.SequencerMemento sequencerMemento = new SequencingCore.SequencerMemento();
					sequencerMemento.Data = sequencerData;
					((DataMap)newMemento).Put(SequencerMementoKey, sequencerMemento);
					// A missing sequencer memento in the old map is set outright; an existing one
					// receives the new entries through PutAll.
					if (oldMemento != null) {
						DataMap oldMap = (DataMap)oldMemento;
						SequencingCore.SequencerMemento oldSequencerMemento = (SequencingCore.SequencerMemento)oldMap.Get(SequencerMementoKey);
						if (oldSequencerMemento == null)
							oldMap.Put(SequencerMementoKey, sequencerMemento);
						else
							oldSequencerMemento.Data.PutAll(sequencerMemento.Data);

						// When layering was disabled, the layer mementos are merged the same way
						// and the larger MaxLayer is kept, so 4 and 6 give 6.
						if (!layeringEnabled) {
							LayeringCore.LayerMemento oldLayerMemento = (LayeringCore.LayerMemento)oldMap.Get(LayerMementoKey);
							LayeringCore.LayerMemento newLayerMemento = (LayeringCore.LayerMemento)((DataMap)newMemento).Get(LayerMementoKey);
							if (oldLayerMemento == null) {
								oldMap.Put(LayerMementoKey, newLayerMemento);
							} else {
								oldLayerMemento.MaxLayer = Math.Max(oldLayerMemento.MaxLayer, newLayerMemento.MaxLayer);
								oldLayerMemento.Layers.PutAll(newLayerMemento.Layers);
							}
						}
					}
					controller.SetPhaseEnabled(LayoutPhase.Layering, true);
					controller.SetPhaseEnabled(LayoutPhase.Sequencing, true);
				}

				// Lays out all levels, innermost first, starting from the root's children.
				LayoutGroup(groupHierarchy.Root, groupHierarchy.GetChildren(groupHierarchy.Root), false);

				// Puts back the caller's phase settings and memento object.
				if (sequencingDisabled) {
					controller.SetPhaseEnabled(LayoutPhase.Layering, layeringEnabled);
					controller.SetPhaseEnabled(LayoutPhase.Sequencing, sequencingEnabled);
					controller.Memento = oldMemento;
				}
				// State created only for this run is cleared when none existed beforehand.
				if (clearMemento)
					ClearMementoState();

				// Group contents were laid out in their own coordinates. This shifts them into
				// their group nodes' final places before edge paths are rebuilt from node centers.
				MoveGroupContent(groupHierarchy.Root, 0d, 0d);
				RestoreEdgePaths();
			}
			finally {
				// Cleanup mirrors the setup: each wrapper is refreshed before its map is disposed,
				// and the fields are reset to null.
				if (nodeIdWrapper != null) {
					nodeIdWrapper.Refresh();
					g.DisposeNodeMap(nodeIdMap);
					nodeIdMap = null;
				}
				if (edgeIdWrapper != null) {
					edgeIdWrapper.Refresh();
					g.DisposeEdgeMap(edgeIdMap);
					edgeIdMap = null;
				}
				g.DisposeEdgeMap(edgeInfoMap);
				g.DisposeNodeMap(groupInfoMap);
				g.DisposeNodeMap(auxiliaryNodeMap);
				g.DisposeNodeMap(layerMap);
				if (idsAdded) {
					g.RemoveDataProvider(DataProviderKeys2.NodeIdDpKey);
					g.RemoveDataProvider(DataProviderKeys2.EdgeIdDpKey);
					g.DisposeNodeMap((INodeMap)nodeIds);
					g.DisposeEdgeMap((IEdgeMap)edgeIds);
				}
				g.RemoveDataProvider(HierarchicLayouter.NodeTypeMapKey);
				g.DisposeNodeMap(nodeTypeMap);
				nodeTypeMap = null;
				if (labelWrapper != null) {
					labelWrapper.Refresh();
					g.DisposeEdgeMap(edgeLabelMap);
					edgeLabelMap = null;
				}
				sourcePortWrapper.Refresh();
				g.DisposeEdgeMap(sourcePortMap);
				sourcePortMap = null;
				targetPortWrapper.Refresh();
				g.DisposeEdgeMap(targetPortMap);
				targetPortMap = null;
				if (sourceGroupWrapper != null) {
					sourceGroupWrapper.Refresh();
					g.DisposeEdgeMap(sourceGroupIdMap);
					sourceGroupIdMap = null;
				}
				if (targetGroupWrapper != null) {
					targetGroupWrapper.Refresh();
					g.DisposeEdgeMap(targetGroupIdMap);
					targetGroupIdMap = null;
				}
				sourceGroupIdProvider = null;
				targetGroupIdProvider = null;
				sourcePortProvider = null;
				targetPortProvider = null;
				auxiliaryNodeMap = null;
				layerMap = null;
				graphHider = null;
				graph = null;
				edgeInfoMap = null;
				groupInfoMap = null;
				if (groupHierarchy != null)
					groupHierarchy.Dispose();
				groupHierarchy = null;
			}
		}

		private void AssignEdgeLabels(Edge edge, GroupingLayouter.EdgeInfo info)
		{
			// Edges whose ends share a group keep the default empty label arrays of their
			// EdgeInfo.
			if (groupHierarchy.IsInSameGroup(edge))
				return;
			IDataAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
			if (labelProvider == null)
				return;
			LabelLayoutInfo[] labels = (LabelLayoutInfo[])labelProvider.Get(edge);
			if (labels == null)
				return;

			IList sourceLabels = new FrameList(4);
			IList targetLabels = new FrameList(4);
			IList centerLabels = new FrameList(4);
			// Labels are sorted by placement into at source, at target and otherwise center; a
			// kind with no labels leaves the default empty array in place.
			for (int i = 0; i < labels.Length; i++) {
				LabelLayoutInfo label = labels[i];
				EdgeLabelPlacement placement = label.Placement;

				if (placement.IsAtSource)
					sourceLabels.Add(label);
				else if (placement.IsAtTarget)
					targetLabels.Add(label);
				else
					centerLabels.Add(label);
			}
			if (sourceLabels.Count > 0) {
				info.sourcePorts = (LabelLayoutInfo[])(object)((ICollection)sourceLabels).ToArray(new LabelLayoutInfo[sourceLabels.Count]);
			}
			if (targetLabels.Count > 0) {
				info.targetPorts = (LabelLayoutInfo[])(object)((ICollection)targetLabels).ToArray(new LabelLayoutInfo[targetLabels.Count]);
			}
			if (centerLabels.Count > 0) {
				info.centerPorts = (LabelLayoutInfo[])(object)((ICollection)centerLabels).ToArray(new LabelLayoutInfo[centerLabels.Count]);
			}
		}

		private LabelLayoutInfo[] ConcatLabels(LabelLayoutInfo[] first, LabelLayoutInfo[] second)
		{
			// Returns one input unchanged when the other is null or empty; otherwise a new array
			// with first's labels followed by second's, so lengths 2 and 3 give 5, with second
			// starting at index 2.
			if (first == null || first.Length == 0)
				return second;
			if (second == null || second.Length == 0)
				return first;
			LabelLayoutInfo[] result = new LabelLayoutInfo[first.Length + second.Length];
			Array.Copy(first, 0, result, 0, first.Length);
			Array.Copy(second, 0, result, first.Length, second.Length);
			return result;
		}

		private void MoveGroupContent(Node group, double dx, double dy)
		{
			// Moves each child of group by dx, dy; for child groups, it recurses with the shift
			// that takes their contents from the coordinates they were laid out in to the group
			// node's final place.
			LinkedNode cell = groupHierarchy.GetChildren(group).FirstCell;

			while (cell != null) {
				Node node = (Node)cell.Info;
				graph.MoveBy(node, dx, dy);

				GroupInfo groupInfo = (GroupInfo)groupInfoMap.Get(node);
				if (groupHierarchy.IsGroupNode(node)) {
					NodeLayout layout = graph.GetLayout(node);
					// Without stored bounds no contents were laid out for that group, so its
					// children move by the same shift. Otherwise the shift is the node's position
					// minus the bounds origin: a node at x 110 with bounds at x 10 gives 100.
					if (groupInfo.groupBounds == null) {
						MoveGroupContent(node, dx, dy);
					} else {
						double offsetX = layout.X - groupInfo.groupBounds.X;
						double offsetY = layout.Y - groupInfo.groupBounds.Y;
						MoveGroupContent(node, offsetX, offsetY);
					}
				}
				// Bends of edges whose target is a direct child of this group are shifted as well.
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					Node target = edge.Target;
					if (groupHierarchy.GetParent(target) == group) {
						IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
						for (int i = edgeLayout.GetPointCount() - 1; i >= 0; i--) {
							Point2D point = edgeLayout.GetPoint(i);
							edgeLayout.SetPoint(i, point.XValue + dx, point.YValue + dy);
						}
					}
				}
				cell = cell.Previous();
			}

			// The root can be null, hence the check; the labels collected for this group in
			// LayoutGroup move by the same shift.
			if (group != null) {
				GroupInfo groupInfo = (GroupInfo)groupInfoMap.Get(group);
				IList labels = groupInfo.bendPoints;
				if (labels != null) {
					for (int i = labels.Count - 1; i >= 0; i--) {
						LabelLayoutInfo label = (LabelLayoutInfo)labels.Get(i);
						label.MoveTo(label.X + dx, label.Y + dy);
					}
				}
			}
		}

		private void RestoreEdgePaths()
		{
			// Rebuilds the final bends of each original edge that crossed a group border from the
			// relative pieces stored in its EdgeInfo; edges with no stored bends keep the path the
			// layout gave them.
			DoublyLinkedList points = new DoublyLinkedList();
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				NodeLayout sourceLayout = graph.GetLayout(node);
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
					IList sourceBends = info.sourceBends;
					IList targetBends = info.targetBends;
					if ((sourceBends == null || sourceBends.Count < 1) && (targetBends == null || targetBends.Count < 1))
						continue;

					Node target = edge.Target;
					NodeLayout targetLayout = graph.GetLayout(target);
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
					edgeLayout.ClearPoints();
					points.Clear();

					// The first source entry holds the source port relative to the node center. It
					// becomes SourcePoint and then, shifted by the center, the running absolute
					// position to which later entries are added as deltas: center (10, 5), first
					// entry (5, 0) and delta (0, 30) give a bend at (15, 35).
					if (sourceBends != null && sourceBends.Count > 0) {
						AbstractPoint.Double current = (AbstractPoint.Double)sourceBends.Get(0);
						edgeLayout.SourcePoint = new Point2D(current.xCoord, current.yCoord);
						current.xCoord += sourceLayout.X + sourceLayout.Width * 0.5;
						current.yCoord += sourceLayout.Y + sourceLayout.Height * 0.5;
						for (int i = 1; i < sourceBends.Count; i++) {
							AbstractPoint.Double bend = (AbstractPoint.Double)sourceBends.Get(i);
							bend.xCoord = current.xCoord = current.xCoord + bend.xCoord;
							bend.yCoord = current.yCoord = current.yCoord + bend.yCoord;
							points.Add(bend);
						}
					}

					// Target entries were recorded walking from the target backwards, so inserting
					// each one after the same cell reverses them into source-to-target order
					// behind the source bends.
					LinkedNode insertPosition = points.LastCell;
					if (targetBends != null && targetBends.Count > 0) {
						AbstractPoint.Double current = (AbstractPoint.Double)targetBends.Get(0);
						edgeLayout.TargetPoint = new Point2D(current.xCoord, current.yCoord);
						current.xCoord += targetLayout.X + targetLayout.Width * 0.5;
						current.yCoord += targetLayout.Y + targetLayout.Height * 0.5;
						for (int i = 1; i < targetBends.Count; i++) {
							AbstractPoint.Double bend = (AbstractPoint.Double)targetBends.Get(i);
							bend.xCoord = current.xCoord = current.xCoord + bend.xCoord;
							bend.yCoord = current.yCoord = current.yCoord + bend.yCoord;
							points.InsertAfter(bend, insertPosition);
						}
					}

					// The absolute target point is appended so the cleanup also compares the last
					// bend against the end; it is removed afterwards.
					Point2D sourcePoint = graph.GetSourcePointAbs(edge);
					double lastX = sourcePoint.XValue;
					double lastY = sourcePoint.YValue;
					bool sameY = false;
					bool sameX = false;
					double epsilon = 0.001;
					Point2D targetPoint = graph.GetTargetPointAbs(edge);
					points.Add(new AbstractPoint.Double(targetPoint.XValue, targetPoint.YValue));

					// Starting from the absolute source point, this drops points within 0.001 of
					// the previously kept point and thins runs of points that share an x or a y.
					LinkedNode cell = points.FirstCell;
					while (cell != null) {
						AbstractPoint.Double point = (AbstractPoint.Double)cell.Info;
						if (Math.Abs(point.xCoord - lastX) < epsilon && Math.Abs(point.yCoord - lastY) < epsilon) {
							if (cell.Next() == null)
								points.RemoveCell(cell);
							else
								points.RemoveCell(cell.Next());
						} else {
							if (sameY && Math.Abs(lastY - point.yCoord) < epsilon)
								points.RemoveCell(cell.Next());
							else if (sameX && Math.Abs(lastX - point.xCoord) < epsilon)
								points.RemoveCell(cell.Next());
							sameY = Math.Abs(lastY - point.yCoord) < epsilon;
							sameX = Math.Abs(lastX - point.xCoord) < epsilon;
							lastX = point.xCoord;
							lastY = point.yCoord;
						}
						cell = cell.Previous();
					}

					// Removes the appended target point and writes the remaining points as the
					// edge's bends.
					points.RemoveCell(points.LastCell);
					for (LinkedNode pointCell = points.FirstCell; pointCell != null; pointCell = pointCell.Previous()) {
						AbstractPoint.Double point = (AbstractPoint.Double)pointCell.Info;
						edgeLayout.AddPoint(point.xCoord, point.yCoord);
					}
				}
			}
		}

		/// <summary>
		/// Lays out one level, the nodes in levelNodes under root. Child groups are laid out first
		/// by recursion unless buildGraphsOnly is set; in that case the level graph is built,
		/// passed to layoutStage and torn down without storing routes. Returns the bounds of the
		/// level's contents, an empty rectangle for a null root, or null for an empty level or a
		/// build-only run.
		/// </summary>
		protected virtual RectangleBase LayoutGroup(Node root, NodeList levelNodes, bool buildGraphsOnly)
		{
			if (levelNodes.Empty)
				return null;

			object groupId = null;
			// Pairs a fixed key with the group's id, which is null without root or ids; the pairs
			// serve as group ids of created edges that end or start at a group port.
			if (root != null && nodeIds != null)
				groupId = nodeIds.Get(root);
			object sourceOutEdgeId = ObjectPair.Create((object)SourceOutEdgeKey, groupId);
			object targetInEdgeId = ObjectPair.Create((object)TargetInEdgeKey, groupId);

			ISet levelNodeSet = new EdgeHashSet();
			for (LinkedNode cell = levelNodes.FirstCell; cell != null; cell = cell.Previous()) {
				Node node = (Node)cell.Info;
				levelNodeSet.Add(node);
				if (!groupHierarchy.IsGroupNode(node) || buildGraphsOnly)
					continue;

				// Inner groups are laid out before this level, so their sizes and port offsets are
				// known when they are placed here.
				RectangleBase childBounds = LayoutGroup(node, groupHierarchy.GetChildren(node), false);
				if (childBounds == null)
					continue;

				// Strong port points on the group node are scaled from the node's size to the
				// bounds of its laid-out contents: width 50 and contents 200 wide give scaleX 4,
				// so a port at x 10 moves to x 40.
				if (strongPortsScalingActive) {
					NodeLayout layout = graph.GetLayout(node);
					double scaleX = childBounds.Width / layout.Width;
					double scaleY = childBounds.Height / layout.Height;
					if (targetPortProvider != null) {
						for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
							PortConstraint constraint = (PortConstraint)targetPortProvider.Get(edge);
							if (constraint != null && constraint.Strong) {
								Point2D point = graph.GetTargetPointRel(edge);
								graph.SetTargetPointRel(edge, new Point2D(point.XValue * scaleX, point.YValue * scaleY));
							}
						}
					}
					if (sourcePortProvider != null) {
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
							PortConstraint constraint = (PortConstraint)sourcePortProvider.Get(edge);
							if (constraint != null && constraint.Strong) {
								Point2D point = graph.GetSourcePointRel(edge);
								graph.SetSourcePointRel(edge, new Point2D(point.XValue * scaleX, point.YValue * scaleY));
							}
						}
					}
				}
				Dimension2D size = graph.GetSize(node);
				// Group nodes at most 1 high are resized to 1.01 by 1.01.
				if (size.HeightValue <= 1d)
					graph.SetSize(node, 1.01, 1.01);
			}

			// Each edge entering or leaving a group at this level is replaced by one created edge
			// between the group node and the representative, at this level, of its other end;
			// handledEdges keeps an edge that leaves one group and enters another from being
			// replaced twice.
			ISet handledEdges = new EdgeHashSet();
			EdgeList createdEdges = new EdgeList();
			for (LinkedNode cell = levelNodes.FirstCell; cell != null; cell = cell.Previous()) {
				Node groupNode = (Node)cell.Info;
				if (!groupHierarchy.IsGroupNode(groupNode))
					continue;

				// For inner edges of groupNode, the created edge runs from the source's
				// representative to groupNode and meets it at a strong north port, whose point is
				// the target offset stored when the group's contents were laid out.
				for (LinkedNode edgeCell = groupHierarchy.GetInnerEdges(groupNode).FirstCell; edgeCell != null; edgeCell = edgeCell.Previous()) {
					Edge edge = (Edge)edgeCell.Info;
					if (handledEdges.Contains(edge))
						continue;
					EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
					Node source = edge.Source;
					Node representative = groupHierarchy.GetRepresentativeInGroup(source, root);
					// Edges whose other end has no representative directly under root are left for
					// an outer level.
					if (representative == null || groupHierarchy.GetParent(representative) != root)
						continue;

					Edge newEdge = graph.CreateEdge(representative, groupNode);
					if (edgeIdMap != null)
						edgeIdMap.Set(newEdge, ObjectPair.Create((object)InEdgeKey, edgeIds.Get(edge), nodeIds.Get(representative), nodeIds.Get(groupNode)));
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(newEdge);
					edgeLayout.TargetPoint = new Point2D(info.targetOffset.xCoord, info.targetOffset.yCoord);
					targetPortMap.Set(newEdge, StrongNorthPort);
					SetPairValue(targetGroupIdMap, newEdge, targetInEdgeId, targetGroupIdProvider, edge);
					// If the source itself is on this level, its group id, source and center
					// labels, port constraint and relative port point carry over; if the
					// representative is groupNode itself and has no constraint, a weak south port
					// is used.
					if (representative == source) {
						CopyValue(sourceGroupIdMap, newEdge, sourceGroupIdProvider, edge);
						if ((info.sourcePorts != null && info.sourcePorts.Length > 0) || (info.centerPorts != null && info.centerPorts.Length > 0)) {
							if (info.sourcePorts == null)
								edgeLabelMap.Set(newEdge, info.centerPorts);
							else if (info.centerPorts == null)
								edgeLabelMap.Set(newEdge, info.sourcePorts);
							else
								edgeLabelMap.Set(newEdge, ConcatLabels(info.sourcePorts, info.centerPorts));
						}
						object sourcePort = null;
						if (sourcePortProvider != null) {
							graph.SetSourcePointRel(newEdge, graph.GetSourcePointRel(edge));
							sourcePort = sourcePortProvider.Get(edge);
						}
						if (representative == groupNode && sourcePort == null)
							sourcePort = PortConstraint.Create(SideDirection.South, false);
						sourcePortMap.Set(newEdge, sourcePort);
					} else {
						// The source sits inside another group of this level, so the edge leaves
						// that group through its strong south port at the stored source offset and
						// keeps only center labels.
						SetPairValue(sourceGroupIdMap, newEdge, sourceOutEdgeId, sourceGroupIdProvider, edge);
						sourcePortMap.Set(newEdge, StrongSouthPort);
						edgeLayout.SourcePoint = new Point2D(info.sourceOffset.xCoord, info.sourceOffset.yCoord);
						if (info.centerPorts != null && info.centerPorts.Length > 0)
							edgeLabelMap.Set(newEdge, info.centerPorts);
					}
					createdEdges.Add(newEdge);
					handledEdges.Add(edge);
					// For created edges, the info map points back to the original edge, which the
					// post-layout steps use to store routes.
					edgeInfoMap.Set(newEdge, edge);
				}

				// Outer edges mirror the inner case: the created edge leaves groupNode through a
				// strong south port and enters the target's representative.
				for (LinkedNode edgeCell = groupHierarchy.GetOuterEdges(groupNode).FirstCell; edgeCell != null; edgeCell = edgeCell.Previous()) {
					Edge edge = (Edge)edgeCell.Info;
					if (handledEdges.Contains(edge))
						continue;
					EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
					Node target = edge.Target;
					Node representative = groupHierarchy.GetRepresentativeInGroup(target, root);
					if (representative == null || groupHierarchy.GetParent(representative) != root)
						continue;

					Edge newEdge = graph.CreateEdge(groupNode, representative);
					if (edgeIdMap != null)
						edgeIdMap.Set(newEdge, ObjectPair.Create((object)OutEdgeKey, edgeIds.Get(edge), nodeIds.Get(groupNode), nodeIds.Get(representative)));
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(newEdge);
					edgeLayout.SourcePoint = new Point2D(info.sourceOffset.xCoord, info.sourceOffset.yCoord);
					sourcePortMap.Set(newEdge, StrongSouthPort);
					SetPairValue(sourceGroupIdMap, newEdge, sourceOutEdgeId, sourceGroupIdProvider, edge);
					// A target on this level keeps its group id, its center and target labels in
					// that order, and its port constraint and point; a target equal to groupNode
					// with no constraint gets a weak north port.
					if (representative == target) {
						CopyValue(targetGroupIdMap, newEdge, targetGroupIdProvider, edge);
						if ((info.targetPorts != null && info.targetPorts.Length > 0) || (info.centerPorts != null && info.centerPorts.Length > 0)) {
							if (info.targetPorts == null)
								edgeLabelMap.Set(newEdge, info.centerPorts);
							else if (info.centerPorts == null)
								edgeLabelMap.Set(newEdge, info.targetPorts);
							else
								edgeLabelMap.Set(newEdge, ConcatLabels(info.centerPorts, info.targetPorts));
						}
						object targetPort = null;
						if (targetPortProvider != null) {
							graph.SetTargetPointRel(newEdge, graph.GetTargetPointRel(edge));
							targetPort = targetPortProvider.Get(edge);
						}
						if (representative == groupNode && targetPort == null)
							targetPort = PortConstraint.Create(SideDirection.North, false);
						targetPortMap.Set(newEdge, targetPort);
					} else {
						SetPairValue(targetGroupIdMap, newEdge, targetInEdgeId, targetGroupIdProvider, edge);
						targetPortMap.Set(newEdge, StrongNorthPort);
						edgeLayout.TargetPoint = new Point2D(info.targetOffset.xCoord, info.targetOffset.yCoord);
						if (info.centerPorts != null && info.centerPorts.Length > 0)
							edgeLabelMap.Set(newEdge, info.centerPorts);
					}
					createdEdges.Add(newEdge);
					handledEdges.Add(edge);
					edgeInfoMap.Set(newEdge, edge);
				}
			}

			// Only the level's nodes stay visible for the layout; everything hidden here returns
			// through UnhideAll at the end.
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (!levelNodeSet.Contains(node))
					graphHider.HideNode(node);
			}

			// Edges entering root from outside get an upper dummy: edges with the same target
			// group id share one dummy, and any other edge gets its own.
			DataMap dummyByGroupId = new LayoutMemento();
			NodeList upperDummies = new NodeList();
			for (LinkedNode cell = groupHierarchy.GetInnerEdges(root).FirstCell; cell != null; cell = cell.Previous()) {
				Edge edge = (Edge)cell.Info;
				EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
				Node target = edge.Target;
				Node representative = groupHierarchy.GetRepresentativeInGroup(target, root);
				Node dummy = null;
				object groupIdValue = targetGroupIdProvider != null ? targetGroupIdProvider.Get(edge) : null;
				if (groupIdValue != null)
					dummy = (Node)dummyByGroupId.Get(groupIdValue);
				if (dummy == null) {
					dummy = graph.CreateNode();
					nodeTypeMap.Set(dummy, HierarchicLayouter.DummyNodeType);
					graph.SetSize(dummy, 0d, 0d);
					upperDummies.Add(dummy);
					if (groupIdValue == null) {
						// Dummy ids combine a key string with either the edge id or the shared
						// group id, plus root's id.
						if (nodeIdMap != null)
							nodeIdMap.Set(dummy, ObjectPair.Create((object)UpperDummyNodeKey, edgeIds.Get(edge), nodeIds.Get(root)));
					} else {
						dummyByGroupId.Put(groupIdValue, dummy);
						if (nodeIdMap != null)
							nodeIdMap.Set(dummy, ObjectPair.Create((object)UpperGroupNodeKey, groupIdValue, nodeIds.Get(root)));
					}
				}

				Edge newEdge = graph.CreateEdge(dummy, representative);
				if (edgeIdMap != null)
					edgeIdMap.Set(newEdge, ObjectPair.Create((object)InEdgeKey, edgeIds.Get(edge), nodeIds.Get(root), nodeIds.Get(representative)));
				// The shared target group id becomes the source group id of the dummy edge; at the
				// target it is copied directly, or paired with the port id when the edge enters a
				// nested group.
				if (sourceGroupIdMap != null) {
					object targetGroupId = targetGroupIdProvider.Get(edge);
					if (targetGroupId != null) {
						sourceGroupIdMap.Set(newEdge, targetGroupId);
						if (representative != target)
							SetPairValue(targetGroupIdMap, newEdge, targetInEdgeId, targetGroupIdProvider, edge);
						else
							targetGroupIdMap.Set(newEdge, targetGroupId);
					}
				}
				// A direct target keeps its port constraint, relative point and target labels; a
				// nested target is entered at its group's strong north port and stored target
				// offset.
				if (representative == target) {
					if (targetPortProvider != null) {
						targetPortMap.Set(newEdge, targetPortProvider.Get(edge));
						graph.SetTargetPointRel(newEdge, graph.GetTargetPointRel(edge));
					}
					if (info.targetPorts != null && info.targetPorts.Length > 0)
						edgeLabelMap.Set(newEdge, info.targetPorts);
				} else {
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(newEdge);
					edgeLayout.TargetPoint = new Point2D(info.targetOffset.xCoord, info.targetOffset.yCoord);
					targetPortMap.Set(newEdge, StrongNorthPort);
				}
				edgeInfoMap.Set(newEdge, edge);
			}

			// The delegate puts these dummies into the first layer.
			layoutDelegate.SetNodeLists(upperDummies);
			dummyByGroupId.Clear();
			// Edges leaving root mirror this with lower dummies, which are shared per source group
			// id and put into the last layer by the delegate.
			NodeList lowerDummies = new NodeList();
			for (LinkedNode cell = groupHierarchy.GetOuterEdges(root).FirstCell; cell != null; cell = cell.Previous()) {
				Edge edge = (Edge)cell.Info;
				EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
				Node source = edge.Source;
				Node representative = groupHierarchy.GetRepresentativeInGroup(source, root);
				Node dummy = null;
				object groupIdValue = sourceGroupIdProvider != null ? sourceGroupIdProvider.Get(edge) : null;
				if (groupIdValue != null)
					dummy = (Node)dummyByGroupId.Get(groupIdValue);
				if (dummy == null) {
					dummy = graph.CreateNode();
					nodeTypeMap.Set(dummy, HierarchicLayouter.DummyNodeType);
					graph.SetSize(dummy, 0d, 0d);
					lowerDummies.Add(dummy);
					if (groupIdValue == null) {
						if (nodeIdMap != null)
							nodeIdMap.Set(dummy, ObjectPair.Create((object)LowerDummyNodeKey, edgeIds.Get(edge), nodeIds.Get(root)));
					} else {
						dummyByGroupId.Put(groupIdValue, dummy);
						if (nodeIdMap != null)
							nodeIdMap.Set(dummy, ObjectPair.Create((object)LowerGroupNodeKey, groupIdValue, nodeIds.Get(root)));
					}
				}

				Edge newEdge = graph.CreateEdge(representative, dummy);
				if (edgeIdMap != null)
					edgeIdMap.Set(newEdge, ObjectPair.Create((object)OutEdgeKey, edgeIds.Get(edge), nodeIds.Get(representative), nodeIds.Get(root)));
				if (sourceGroupIdMap != null) {
					object sourceGroupId = sourceGroupIdProvider.Get(edge);
					if (sourceGroupId != null) {
						if (representative != source)
							SetPairValue(sourceGroupIdMap, newEdge, sourceOutEdgeId, sourceGroupIdProvider, edge);
						else
							sourceGroupIdMap.Set(newEdge, sourceGroupId);
						targetGroupIdMap.Set(newEdge, sourceGroupId);
					}
				}
				if (representative == source) {
					if (sourcePortProvider != null) {
						sourcePortMap.Set(newEdge, sourcePortProvider.Get(edge));
						graph.SetSourcePointRel(newEdge, graph.GetSourcePointRel(edge));
					}
					if (info.sourcePorts != null && info.sourcePorts.Length > 0)
						edgeLabelMap.Set(newEdge, info.sourcePorts);
				} else {
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(newEdge);
					edgeLayout.SourcePoint = new Point2D(info.sourceOffset.xCoord, info.sourceOffset.yCoord);
					sourcePortMap.Set(newEdge, StrongSouthPort);
				}
				edgeInfoMap.Set(newEdge, edge);
			}
			layoutDelegate.SetReversedEdgeLists(lowerDummies);

			// While ids are in use, the memento state gets the id of the group being laid out; it
			// is reset afterwards, even if the layout throws.
			try {
				if (nodeIdMap != null && root != null) {
					((HierarchicLayouter.LayoutState)(object)MementoSupport).SetLayoutData(groupId);
				}
				layoutStage.PerformLayout(graph);
			}
			finally {
				if (nodeIdMap != null && root != null) {
					((HierarchicLayouter.LayoutState)(object)MementoSupport).SetLayoutData((object)null);
				}
			}

			RectangleBase bounds;
			// A build-only run just removes what it created; no routes or bounds are kept.
			if (buildGraphsOnly) {
				bounds = null;
				for (LinkedNode cell = createdEdges.FirstCell; cell != null; cell = cell.Previous())
					graph.RemoveEdge((Edge)cell.Info);
				for (LinkedNode cell = lowerDummies.FirstCell; cell != null; cell = cell.Previous())
					graph.RemoveNode((Node)cell.Info);
				for (LinkedNode cell = upperDummies.FirstCell; cell != null; cell = cell.Previous())
					graph.RemoveNode((Node)cell.Info);
			} else {
				IDataAccessor labelProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
				if (root == null) {
					bounds = new RectangleBase.Double();
				} else {
					// Bounds of a non-root level are stored for MoveGroupContent and for
					// SequenceLayers at the outer level, together with the labels of the edges
					// visible now, which must move with the group's contents.
					bounds = groupBoundsCalculator.CalculateBounds(graph, root, levelNodes);
					GroupInfo groupInfo = (GroupInfo)groupInfoMap.Get(root);
					groupInfo.groupBounds = bounds;
					if (labelProvider != null) {
						IList labels = new FrameList(10);
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
							for (Edge edge = nc.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
								LabelLayoutInfo[] edgeLabels = (LabelLayoutInfo[])labelProvider.Get(edge);
								if (edgeLabels == null)
									continue;
								for (int i = edgeLabels.Length - 1; i >= 0; i--)
									labels.Add(edgeLabels[i]);
							}
						}
						groupInfo.bendPoints = labels;
					}
				}

				// Dummy positions are taken relative to the bounds center, matching port points,
				// which RestoreEdgePaths resolves against node centers.
				double centerX = bounds.CenterX;
				double centerY = bounds.CenterY;
				// Routes of created edges are stored on the original edge as deltas between
				// consecutive points: the relative source point first when the created edge starts
				// at the original source, then each bend, then the step to the end point, or the
				// relative target point in the target list when it ends at the original target.
				for (LinkedNode cell = createdEdges.FirstCell; cell != null; cell = cell.Previous()) {
					Edge edge = (Edge)cell.Info;
					Edge original = (Edge)edgeInfoMap.Get(edge);
					IList sourceBends = GetSourceBends(original);
					IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
					Point2D sourcePoint = edgeLayout.SourcePoint;
					if (edge.Source == original.Source)
						sourceBends.Add(new AbstractPoint.Double(sourcePoint.XValue, sourcePoint.YValue));
					Point2D last = graph.GetSourcePointAbs(edge);
					for (int i = 0; i < edgeLayout.GetPointCount(); i++) {
						Point2D point = edgeLayout.GetPoint(i);
						sourceBends.Add(new AbstractPoint.Double(point.XValue - last.XValue, point.YValue - last.YValue));
						last = point;
					}
					if (edge.Target != original.Target) {
						Point2D targetPoint = graph.GetTargetPointAbs(edge);
						sourceBends.Add(new AbstractPoint.Double(targetPoint.XValue - last.XValue, targetPoint.YValue - last.YValue));
					} else {
						IList targetBends = GetTargetBends(original);
						Point2D targetPoint = edgeLayout.TargetPoint;
						targetBends.Add(new AbstractPoint.Double(targetPoint.XValue, targetPoint.YValue));
					}
					graph.RemoveEdge(edge);
				}

				// For upper dummy edges, the route is stored from the target backwards into the
				// target bend list, ending with the step to the dummy; the dummy's position
				// relative to the center becomes the target offset used by the outer level's north
				// port.
				for (LinkedNode cell = upperDummies.FirstCell; cell != null; cell = cell.Previous()) {
					Node dummy = (Node)cell.Info;
					for (Edge edge = dummy.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
						Edge original = (Edge)edgeInfoMap.Get(edge);
						IList targetBends = GetTargetBends(original);
						IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
						if (edge.Target == original.Target) {
							Point2D targetPoint = edgeLayout.TargetPoint;
							targetBends.Add(new AbstractPoint.Double(targetPoint.XValue, targetPoint.YValue));
						}
						Point2D last = graph.GetTargetPointAbs(edge);
						for (int i = edgeLayout.GetPointCount() - 1; i >= 0; i--) {
							Point2D point = edgeLayout.GetPoint(i);
							targetBends.Add(new AbstractPoint.Double(point.XValue - last.XValue, point.YValue - last.YValue));
							last = point;
						}
						Point2D sourcePoint = graph.GetSourcePointAbs(edge);
						targetBends.Add(new AbstractPoint.Double(sourcePoint.XValue - last.XValue, sourcePoint.YValue - last.YValue));
						SetTargetOffset(original, sourcePoint.XValue - centerX, sourcePoint.YValue - centerY);
					}
					graph.RemoveNode(dummy);
				}

				// Lower dummy edges are stored forward into the source bend list, and the dummy's
				// position becomes the source offset for the outer level's south port; since inner
				// levels run first, an edge's source list receives its innermost pieces first.
				for (LinkedNode cell = lowerDummies.FirstCell; cell != null; cell = cell.Previous()) {
					Node dummy = (Node)cell.Info;
					for (Edge edge = dummy.FirstInEdge; edge != null; edge = edge.NextInEdge) {
						Edge original = (Edge)edgeInfoMap.Get(edge);
						IList sourceBends = GetSourceBends(original);
						IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
						if (edge.Source == original.Source) {
							Point2D sourcePoint = edgeLayout.SourcePoint;
							sourceBends.Add(new AbstractPoint.Double(sourcePoint.XValue, sourcePoint.YValue));
						}
						Point2D last = graph.GetSourcePointAbs(edge);
						for (int i = 0; i < edgeLayout.GetPointCount(); i++) {
							Point2D point = edgeLayout.GetPoint(i);
							sourceBends.Add(new AbstractPoint.Double(point.XValue - last.XValue, point.YValue - last.YValue));
							last = point;
						}
						Point2D targetPoint = graph.GetTargetPointAbs(edge);
						sourceBends.Add(new AbstractPoint.Double(targetPoint.XValue - last.XValue, targetPoint.YValue - last.YValue));
						SetSourceOffset(original, targetPoint.XValue - centerX, targetPoint.YValue - centerY);
					}
					graph.RemoveNode(dummy);
				}
			}

			// Shows the nodes hidden for this level again before returning to the outer level.
			graphHider.UnhideAll();
			return bounds;
		}

		/// <summary>
		/// Records the sequencing of every level without drawing. A MementoLayoutDelegate
		/// temporarily replaces the delegate, the base components and layoutStage, and the previous
		/// ones are restored in finally.
		/// </summary>
		private DataMap CreateSequencerMemento()
		{
			SequencerRecorder recorder = new SequencerRecorder(LayerSequencer);
			ILayoutStage oldStage = layoutStage;
			GroupingLayouter.LayoutDelegate oldDelegate = layoutDelegate;
			IDrawer oldDrawer = Drawer;
			try {
				GroupingLayouter.MementoLayoutDelegate mementoDelegate = new GroupingLayouter.MementoLayoutDelegate(this, recorder);
				mementoDelegate.drawer = oldDelegate.drawer;
				mementoDelegate.layerSequencer = oldDelegate.layerSequencer;
				mementoDelegate.layerer = oldDelegate.layerer;
				layoutDelegate = mementoDelegate;
				base.Drawer = layoutDelegate;
				base.LayerSequencer = layoutDelegate;
				base.Layerer = layoutDelegate;
				layoutStage = mementoDelegate;

				// buildGraphsOnly does not recurse, so this loop visits each group with children
				// itself and tags its run with the group's id; the root level runs last with a
				// null tag.
				NodeList descendants = groupHierarchy.GetDescendants(groupHierarchy.Root);
				for (LinkedNode cell = descendants.LastCell; cell != null; cell = cell.Next()) {
					Node node = (Node)cell.Info;
					if (!groupHierarchy.IsGroupNode(node))
						continue;
					NodeList children = groupHierarchy.GetChildren(node);
					if (children.Count > 0) {
						mementoDelegate.mementoState = nodeIds.Get(node);
						LayoutGroup(node, children, true);
					}
				}
				mementoDelegate.mementoState = null;
				LayoutGroup(groupHierarchy.Root, groupHierarchy.GetChildren(groupHierarchy.Root), true);
				recorder.SetCurrentGroup((object)null);
				// Clears the recorder's current group before turning the recorded data into a
				// DataMap.
				return recorder.CreateMemento();
			}
			finally {
				layoutStage = oldStage;
				layoutDelegate = oldDelegate;
				base.Drawer = layoutDelegate;
				base.LayerSequencer = layoutDelegate;
				base.Layerer = layoutDelegate;
				Drawer = oldDrawer;
			}
		}

		private static void SetPairValue(IEdgeMap map, object edge, object key, IDataAccessor provider, object sourceEdge)
		{
			// Stores the pair of key and the provider's value for sourceEdge on edge; nothing is
			// stored when the map or provider is absent or the value is null.
			if (map != null && provider != null) {
				object data = provider.Get(sourceEdge);
				if (data != null)
					map.Set(edge, ObjectPair.Create(key, data));
			}		
		}

		private static void CopyValue(IEdgeMap map, object edge, IDataAccessor provider, object sourceEdge)
		{
			// Same as SetPairValue, but stores the value without pairing it.
			if (map != null && provider != null) {
				object data = provider.Get(sourceEdge);
				if (data != null)
					map.Set(edge, data);
			}
		}

		public override void ApplyMemento(LayoutGraph graph)
		{
			base.ApplyMemento(graph);
		}

		private void SetSourceOffset(Edge edge, double dx, double dy)
		{
			// Overwrites the offset on the original edge's EdgeInfo; the next outer level reads it
			// as the port point of the created edge.
			EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
			info.sourceOffset.xCoord = dx;
			info.sourceOffset.yCoord = dy;
		}

		private void SetTargetOffset(Edge edge, double dx, double dy)
		{
			EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
			info.targetOffset.xCoord = dx;
			info.targetOffset.yCoord = dy;
		}

		private IList GetSourceBends(Edge edge)
		{
			EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
			// Bend lists are created on first use, so edges that never cross a group border keep
			// null lists and RestoreEdgePaths skips them.
			if (info.sourceBends == null)
				info.sourceBends = new FrameList();
			return info.sourceBends;
		}

		private IList GetTargetBends(Edge edge)
		{
			EdgeInfo info = (EdgeInfo)edgeInfoMap.Get(edge);
			if (info.targetBends == null)
				info.targetBends = new FrameList();
			return info.targetBends;
		}

		public override ILayerBuilder LayerSequencer
		{
			// Reading returns the wrapped component; writing stores it in the delegate and
			// reinstalls the delegate, so the base class keeps calling through it.
			get { return layoutDelegate.layerSequencer; }
			set
			{
				layoutDelegate.layerSequencer = value;
				base.LayerSequencer = layoutDelegate;
			}
		}

		public override ILayerCrossingCounter Layerer {
			get {
				return layoutDelegate.layerer;
			} 
			set {
				layoutDelegate.layerer = value;
				base.Layerer = layoutDelegate;
			}
		}

		public virtual IGroupBoundsCalculator GroupBoundsCalculator {
			get {
				return groupBoundsCalculator;
			} 
			set {
				groupBoundsCalculator = value;
			}
		}

		public override IDrawer Drawer {
			get {
				return layoutDelegate.drawer;
			}
			set
			{
				layoutDelegate.drawer = value;
				base.Drawer = layoutDelegate;
			}
		}

		public override RankingStrategy CoordinateAssignment {
			set {
				// The base setter can replace base.Drawer; reading it back and passing it to
				// Drawer wraps it again. The null check covers calls made before the constructor
				// has created the delegate.
				base.CoordinateAssignment = value;
				if (layoutDelegate != null)
				{
					Drawer = base.Drawer;
				}
			}
		}
		
		public override LayeringStrategy LayeringMode {
			set {
				// Same pattern as CoordinateAssignment, for the layerer.
				base.LayeringMode = value;
				if (layoutDelegate != null)
				{
					Layerer = base.Layerer;
				}
			}
		}

		internal virtual bool CanLayoutDefault(LayoutGraph graph)
		{
			// Entry points to the inherited behaviour for the nested stages, which cannot call
			// base members of this class themselves.
			return base.CanLayout(graph);
		}

		internal virtual void DoLayoutDefault(LayoutGraph graph)
		{
			base.DoLayout(graph);
		}

		/// <summary>
		/// Specifies whether or not the layout algorithm should scale ports with
		/// strong port constraints.
		/// </summary>
		public virtual bool StrongPortsScalingActive {
			get {
				return strongPortsScalingActive;
			}
			set {
				strongPortsScalingActive = value;
			}
		}

		protected override NodeList[] SequenceLayers(LayoutGraph g, INodeMap LayerKey, int maxLayer)
		{
			// Before sequencing, each node with stored group bounds is sized to them, so a
			// laid-out group takes the space of its contents at the outer level.
			if (groupInfoMap != null) {
				for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					GroupInfo info = (GroupInfo)groupInfoMap.Get(node);
					if (info == null)
						continue;
					RectangleBase bounds = info.groupBounds;
					if (bounds != null)
						graph.SetSize(node, bounds.Width, bounds.Height);
				}
			}
			return base.SequenceLayers(g, LayerKey, maxLayer);
		}

		public virtual bool GlobalSequencingActive {
			get {
				return globalSequencingActive;
			}
			set {
				globalSequencingActive = value;
			}
		}
		
		/// <summary>
		/// Ports where created edges meet a group node: strong north for entering, strong south for
		/// leaving.
		/// </summary>
		private static readonly PortConstraint StrongNorthPort = PortConstraint.Create(SideDirection.North, true);
		
		private static readonly PortConstraint StrongSouthPort = PortConstraint.Create(SideDirection.South, true);
		
		/// <summary>
		/// Key strings that start the ObjectPair ids of created edges and dummy nodes, keeping ids
		/// of different kinds apart.
		/// </summary>
		internal static readonly string InEdgeKey = "InEdge";
		
		internal static readonly string OutEdgeKey = "OutEdge";
		
		internal static readonly string TargetInEdgeKey = "TargetInEdge";
		
		internal static readonly string SourceOutEdgeKey = "SourceOutEdge";
		
		internal static readonly string UpperGroupNodeKey = "UpperGroupNode";
		
		internal static readonly string LowerGroupNodeKey = "LowerGroupNode";
		
		internal static readonly string LowerDummyNodeKey = "LowerDummyNode";
		
		internal static readonly string UpperDummyNodeKey = "UpperDUmmyNode";
		
		/// <summary>
		/// Per-edge record of an original edge: the relative route pieces collected level by level,
		/// the offsets of its group ports and its labels split by placement.
		/// </summary>
		internal sealed class EdgeInfo
		{
			public IList sourceBends;
			
			public IList targetBends;
			
			/// <summary>
			/// Offsets of the points where the edge leaves or enters a group's laid-out contents,
			/// relative to the bounds center; used as port points of created edges at the outer
			/// level.
			/// </summary>
			public AbstractPoint.Double sourceOffset;
			
			public AbstractPoint.Double targetOffset;
			
			public int layerIndex;
			
			public int orderIndex;
			
			public double minSpacing;
			
			public double maxSpacing;
			
			/// <summary>
			/// Labels split by AssignEdgeLabels; all three start as one shared empty array.
			/// </summary>
			public LabelLayoutInfo[] sourcePorts;
			
			public LabelLayoutInfo[] targetPorts;
			
			public LabelLayoutInfo[] centerPorts;
			
			internal EdgeInfo()
			{
				minSpacing = 0d;
				this.maxSpacing = 0d;
				sourceOffset = new AbstractPoint.Double();
				this.targetOffset = new AbstractPoint.Double();
				this.sourcePorts = this.targetPorts = this.centerPorts = EmptyLabels;
			}
			
			private static readonly LabelLayoutInfo[] EmptyLabels = new LabelLayoutInfo[0];
		}

		/// <summary>
		/// Per-node record: the bounds of a group's laid-out contents, set after its level is laid
		/// out, and bendPoints, which holds the LabelLayoutInfo objects of edges routed inside the
		/// group so MoveGroupContent can move them.
		/// </summary>
		internal sealed class GroupInfo
		{
			public RectangleBase groupBounds;
			
			public IList bendPoints;

			internal GroupInfo()
			{
			}
		}

		/// <summary>
		///  Delegation layerer, drawer and sequencer.
		/// </summary>
		internal class LayoutDelegate : ILayerCrossingCounter, ILayerBuilder, IDrawer
		{
			internal ILayerCrossingCounter layerer;
			
			internal ILayerBuilder layerSequencer;
			
			internal IDrawer drawer;
			
			/// <summary>
			/// Upper dummies of the current level, placed in the first layer.
			/// </summary>
			internal NodeList nodeLists;
			
			/// <summary>
			/// Lower dummies of the current level, placed in the last layer.
			/// </summary>
			internal NodeList reversedEdgeLists;

			private readonly GroupingLayouter owner;
			
			internal virtual void SetNodeLists(NodeList nodes)
			{
				nodeLists = nodes;
			}
			
			internal virtual void SetReversedEdgeLists(NodeList nodes)
			{
				this.reversedEdgeLists = nodes;
			}
			
			/// <summary>
			/// Layers the level without its dummies, then puts upper dummies in layer 0 and lower
			/// dummies in the layer after the last. If the layerer returns 3 layers and both kinds
			/// exist, contents go to layers 1 to 3, lower dummies to layer 4, and 5 is returned.
			/// </summary>
			public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
			{
				GraphHider hider = new GraphHider(g);
				bool hasUpperNodes = false;
				bool hasLowerNodes = false;

				// Only dummies present in g are handled; each found kind sets its flag.
				if (nodeLists != null && nodeLists.Count > 0) {
					for (LinkedNode cell = nodeLists.FirstCell; cell != null; cell = cell.Previous()) {
						Node node = (Node)cell.Info;
						if (g.Contains(node)) {
							layer.SetInt(node, 0);
							hider.HideNode(node);
							hasUpperNodes = true;
						}
					}
				}

				if (reversedEdgeLists != null && reversedEdgeLists.Count > 0) {
					for (LinkedNode cell = reversedEdgeLists.FirstCell; cell != null; cell = cell.Previous()) {
						Node node = (Node)cell.Info;
						if (g.Contains(node)) {
							hider.HideNode(node);
							hasLowerNodes = true;
						}
					}
				}

				// Each kind of dummy present adds one layer.
				int additionalLayers = (hasUpperNodes ? 1 : 0) + (hasLowerNodes ? 1 : 0);

				int componentCount;
				// Unless the layerer is a NodeSizeLayerer, connected components are labelled into
				// owner.layerMap and layered one at a time with the others hidden, so each starts
				// at layer 0; the result is the largest layer count.
				if (layerer is NodeSizeLayerer)
					componentCount = 1;
				else
					componentCount = ConnectivityAlgorithms.LabelComponents((Graph)g, owner.layerMap);

				int layerCount;
				if (componentCount <= 1) {
					layerCount = layerer.ApplyGivenLayers(g, layer, reversedEdges);
				} else {
					layerCount = 0;
					GraphHider componentHider = new GraphHider(g);
					for (int component = componentCount - 1; component >= 0; component--) {
						for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next()) {
							Node node = nc.Node;
							if (owner.layerMap.GetInt(node) != component)
								componentHider.HideNode(node);
						}
						layerCount = Math.Max(layerCount, layerer.ApplyGivenLayers(g, layer, reversedEdges));
						componentHider.UnhideAll();
					}
				}

				// Moves the layered contents down one layer to free layer 0; this runs before
				// UnhideAll, so the dummies are not moved.
				if (hasUpperNodes) {
					for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next()) {
						Node node = nc.Node;
						layer.SetInt(node, layer.GetInt(node) + 1);
					}
				}
				hider.UnhideAll();

				if (hasUpperNodes) {
					for (LinkedNode cell = nodeLists.FirstCell; cell != null; cell = cell.Previous()) {
						Node node = (Node)cell.Info;
						if (g.Contains(node))
							layer.SetInt(node, 0);
					}
				}
				// Lower dummies take the last index: layerCount plus the extra layers minus one.
				if (hasLowerNodes) {
					for (LinkedNode cell = reversedEdgeLists.FirstCell; cell != null; cell = cell.Previous()) {
						Node node = (Node)cell.Info;
						if (g.Contains(node))
							layer.SetInt(node, layerCount + additionalLayers - 1);
					}
				}
				return layerCount + additionalLayers;
			}
			
			public virtual NodeList[] SequenceLayers(LayoutGraph g, INodeMap layerID, int maxLayer) 
			{
				NodeList[] layerLists = layerSequencer.SequenceLayers(g, layerID, maxLayer);
				return layerLists;
			}
			
			public virtual void DoLayout(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID)
			{
				IDataAccessor layerIds = layerID;
				drawer.DoLayout(g, layerLists, layerIds);
			}

			/// <summary>
			/// These setters forward spacing and dummy settings to the wrapped drawer.
			/// </summary>
			public virtual INodeMap DummyMap2
			{
				set {
					drawer.DummyMap = value;
				}
			}

			public virtual double MinimalEdgeDistance2
			{
				set {
					drawer.MinimalEdgeDistance = value;
				}
			}

			public virtual double MinimalLayerDistance2
			{
				set {
					drawer.MinimalLayerDistance = value;
				}
			}

			public virtual double MinimalMultiEdgeDistance2
			{
				set {
					drawer.MinimalMultiEdgeDistance = value;
				}
			}

			public virtual double MinimalNodeDistance2
			{
				set {
					drawer.MinimalNodeDistance = value;
				}
			}
			
			internal LayoutDelegate(GroupingLayouter owner)
			{
				this.owner = owner;
			}
		}

		internal sealed class MementoLayoutDelegate : GroupingLayouter.LayoutDelegate, ILayoutStage
		{
			internal SequencerRecorder memento;
			
			internal object mementoState;

			private readonly GroupingLayouter owner;

			public MementoLayoutDelegate(GroupingLayouter owner, SequencerRecorder memento) : base(owner)
			{
				this.owner = owner;
				this.memento = memento;
			}
		    
			/// <summary>
			/// Records the level's layering with the current group tag, the dummy lists and the
			/// graph's id, port and group id providers. Then it returns the nodes bucketed by layer
			/// in cursor order, without sequencing; layer values must lie below maxLayer, which is
			/// used as the number of layers.
			/// </summary>
			public override NodeList[] SequenceLayers(LayoutGraph g, INodeMap layerID, int maxLayer) 
			{
				memento.Record(mementoState, g, layerID, maxLayer, 
					nodeLists, reversedEdgeLists, 
					owner.graph.GetDataProvider(DataProviderKeys2.NodeIdDpKey), 
					owner.graph.GetDataProvider(DataProviderKeys2.EdgeIdDpKey), 
					owner.graph.GetDataProvider(ConverterDataKeys.SourcePortConstraintDpKey), 
					owner.graph.GetDataProvider(ConverterDataKeys.TargetPortConstraintDpKey), 
					owner.graph.GetDataProvider(ConverterDataKeys.SourceGroupIdDpKey), 
					owner.graph.GetDataProvider(ConverterDataKeys.TargetGroupIdDpKey));
				NodeList[] layerLists = new NodeList[maxLayer];
				for (int index = 0; index < layerLists.Length; index++)
				{
					layerLists[index] = new NodeList();
				}
				for (INodeCursor cursor = g.CreateNodeCursor(); cursor.Ok; cursor.Next())
				{
					layerLists[layerID.GetInt(cursor.Node)].Add((object)cursor.Node);
				}
				return layerLists;
			}

			/** Does nothing. */
			public override void DoLayout(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID)
			{
			}

			public bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			/// <summary>
			/// As the layout stage it runs the inherited layout; with this delegate installed, that
			/// run layers and records but draws nothing.
			/// </summary>
			public void PerformLayout(LayoutGraph graph)
			{
				this.owner.DoLayoutDefault(graph);
			}
		}

		/// <summary>
		/// Default layout stage, which runs the inherited layout for each level.
		/// </summary>
		internal class MementoAdapter : ILayoutStage
		{
			private readonly GroupingLayouter owner;

			public virtual bool CanLayout(LayoutGraph graph)
			{
				return this.owner.CanLayoutDefault(graph);
			}
			
			public virtual void PerformLayout(LayoutGraph graph)
			{
				this.owner.DoLayoutDefault(graph);
			}
			
			internal MementoAdapter(GroupingLayouter owner)
			{
				this.owner = owner;
			}
		}
	}
}
#pragma warning restore 0168
