/*
 * Places node and edge labels after an optional core layouter has run. Each label becomes a
 * LabelItem that holds candidate boxes. Candidates that overlap nodes or edge segments get penalty
 * marks, and the abstract Label overload then picks among the candidates. The group hierarchy is
 * built before the candidates are created, because the node-overlap test reads it, and it is
 * disposed afterwards even if placement throws. Settings live in instance fields that are read
 * during each run, so a change to them only takes effect on the next call.
 */
namespace zaldaNia.jalsaTro.Layout.Labeling {
	public abstract class AbstractLabelingAlgorithm : CoreDelegatingLayouter {
		/// <summary>
		/// Tolerance for the containment and intersection tests below, so a box touching a border
		/// within 0.001 is not treated as crossing it.
		/// </summary>
		internal const double Epsilon = 0.001;
		private IProfitModel profitModel;

		private bool removeEdgeOverlaps;

		private bool removeNodeOverlaps;

		private bool edgeGroupOverlapAllowed;

		private bool applyPostprocessing;

		private bool moveInternalNodeLabels;

		/// <summary>
		/// Node and edge labels may both be moved by default; setting either flag to false turns
		/// every label of that kind into a fixed item.
		/// </summary>
		private bool placeNodeLabels = true;

		private bool placeEdgeLabels = true;

		private bool useAlternativeSideHandling;

		private object selectedLabelsDpKey;

		/// <summary>
		/// Set only by the ProfitModel setter. ComputeProfit reads profitModel itself, not this
		/// flag.
		/// </summary>
		internal bool hasProfitModel;

		/// <summary>
		/// Lives only for the length of one PlaceLabels call and is null outside it. The
		/// node-overlap callback reads it to exempt labels that lie inside their own group.
		/// </summary>
		internal zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy groupingHelper;

		/// <summary>
		/// Filled by StoreCandidateRects with every candidate of the last run, but only when
		/// storeRects is set.
		/// </summary>
		internal zaldaNia.jalsaTro.Algorithms.DoublyLinkedList rects;

		internal bool storeRects;

		private bool autoFlipping;

		/// <summary>
		/// Chooses the final placement among the candidates of each item. The items arrive indexed
		/// from zero in the order node labels, then edge labels.
		/// </summary>
		internal abstract void Label(LayoutGraph g, LabelItem[] labels);

		public AbstractLabelingAlgorithm() {
			profitModel = null;
			this.selectedLabelsDpKey = null;
			profitModel = new LabelPlacementScorer();
		}

		public virtual IProfitModel ProfitModel {
			get { return profitModel; }
			set {
				profitModel = value;
				if (value == null) {
					hasProfitModel = false;
				} else {
					hasProfitModel = true;
				}
			}
		}

		public virtual bool MoveInternalNodeLabels {
			get { return moveInternalNodeLabels; }
			set { moveInternalNodeLabels = value; }
		}

		public virtual bool ApplyPostprocessing {
			get { return applyPostprocessing; }
			set { applyPostprocessing = value; }
		}

		public virtual bool UseAlternativeSideHandling {
			get { return this.useAlternativeSideHandling; }
			set { this.useAlternativeSideHandling = value; }
		}

		public virtual bool RemoveNodeOverlaps {
			get { return removeNodeOverlaps; }
			set { removeNodeOverlaps = value; }
		}

		public virtual bool RemoveEdgeOverlaps {
			get { return removeEdgeOverlaps; }
			set { removeEdgeOverlaps = value; }
		}

		public virtual bool PlaceNodeLabels {
			get { return this.placeNodeLabels; }
			set { this.placeNodeLabels = value; }
		}

		public virtual bool PlaceEdgeLabels {
			get { return this.placeEdgeLabels; }
			set { this.placeEdgeLabels = value; }
		}

		public virtual object SelectedLabelsDpKey {
			get { return this.selectedLabelsDpKey; }
			set { this.selectedLabelsDpKey = value; }
		}

		public virtual bool AutoFlipping {
			get { return autoFlipping; }
			set { autoFlipping = value; }
		}

		/// <summary>
		/// Node sizes are checked only when no provider is registered under NodeSizeCheckedDpKey. A
		/// zero width or height makes the graph unlayoutable instead of throwing; after that, the
		/// core layouter, if any, has the final say.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph) {
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null) {
				try {
					this.CheckNodeSizes(graph);
				} catch (System.ArgumentException) {
					return false;
				}
			}
			if (CoreLayouter == null) {
				return true;
			}
			return CoreLayouter.CanLayout(graph);
		}

		/// <summary>
		/// The core layouter runs first, so labels are placed against the final node bounds and
		/// edge paths.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph) {
			if (CoreLayouter != null) {
				CoreLayouter.PerformLayout(graph);
			}
			Label(graph);
		}

		private void CheckNodeSizes(LayoutGraph graph) {
			this.CheckNodeSizes(graph, graph);
		}

		/// <summary>
		/// Nodes flagged by the group provider go to the group-size check and every other node to
		/// the plain check. Without a group provider, a constant false provider sends all nodes to
		/// ValidateNodeSize.
		/// </summary>
		private void CheckNodeSizes(zaldaNia.jalsaTro.Algorithms.IDataProviderHost host, ILayoutDataProvider layout) {
			zaldaNia.jalsaTro.Algorithms.IDataAccessor groupProvider = host.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
			if (groupProvider == null) {
				groupProvider = zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(false);
			}
			zaldaNia.jalsaTro.Util.IIterator nodes = host.GetNodeObjects();
			while (nodes.HasNext) {
				object node = nodes.Next();
				if (groupProvider.GetBool(node)) {
					ValidateGroupNodeSize(layout, node);
				} else {
					ValidateNodeSize(layout, node);
				}
			}
		}

		/// <summary>
		/// Only an exact zero width or height is rejected. The thrown ArgumentException is what
		/// CanLayout turns into false.
		/// </summary>
		protected virtual void ValidateNodeSize(ILayoutDataProvider layout, object node) {
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width == 0.0 || nodeLayout.Height == 0.0) {
				throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		protected virtual void ValidateGroupNodeSize(ILayoutDataProvider layout, object node) {
			INodeLayout nodeLayout = layout.GetNodeLayout(node);
			if (nodeLayout.Width == 0.0 || nodeLayout.Height == 0.0) {
				throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}

		public virtual void Label(LayoutGraph gl) {
			Label(gl, this.selectedLabelsDpKey);
		}

		public virtual void Label(LayoutGraph gl, object key) {
			// Without a key (the default) no label is selected by a provider: every label may move.
			this.PlaceLabels(gl, key == null ? null : gl.GetDataProvider(key));
		}

		/// <summary>
		/// The order matters: sizes are checked, then the hierarchy is built, then candidates are
		/// made and penalised, then the subclass places the labels, then candidates are stored,
		/// then optional postprocessing runs.
		/// </summary>
		private void PlaceLabels(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IDataAccessor selection) {
			// Unlike in CanLayout, an ArgumentException from a zero-sized node leaves this method
			// uncaught.
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null) {
				this.CheckNodeSizes(graph);
			}
			try {
				// The hierarchy must exist before CreateLabelItems, because ResolveNodeOverlaps
				// passes it to the node-overlap callback.
				if (graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey) != null) {
					this.groupingHelper = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
				}
				LabelItem[] labels = this.CreateLabelItems(graph, selection);
				Label(graph, labels);
				this.StoreCandidateRects(labels);
				// Postprocessing hands the graph to a separate solver that gets the same
				// selection, so fixed labels stay fixed there too.
				if (applyPostprocessing) {
					ConfigureSolver(graph, selection, labels.Length);
				}
			} finally {
				// Runs even when labeling throws, so no disposed or stale hierarchy is left behind
				// for the next call.
				if (this.groupingHelper != null) {
					this.groupingHelper.Dispose();
					this.groupingHelper = null;
				}
			}
		}

		/// <summary>
		/// Turns two explicit lists into a selection. Every label in either list may move, and
		/// every other label becomes fixed, because CreateLabelItems fixes a label whenever a
		/// non-null selection returns false for it.
		/// </summary>
		public virtual void Label(LayoutGraph gl, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList nodeLabels, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList edgeLabels) {
			zaldaNia.jalsaTro.Util.HashMapping selected = new zaldaNia.jalsaTro.Util.HashMapping();
			// Any non-null value works as the mapped value, since PresenceSelection only tests the
			// mapped value for null.
			object marker = new object();
			for (zaldaNia.jalsaTro.Algorithms.ICursor nodeCursor = nodeLabels.Cursor(); nodeCursor.Ok; nodeCursor.Next()) {
				INodeLabelLayout nodeLabel = (INodeLabelLayout) nodeCursor.Current;
				selected.Put(nodeLabel, marker);
			}
			for (zaldaNia.jalsaTro.Algorithms.ICursor edgeCursor = edgeLabels.Cursor(); edgeCursor.Ok; edgeCursor.Next()) {
				IEdgeLabelLayout edgeLabel = (IEdgeLabelLayout) edgeCursor.Current;
				selected.Put(edgeLabel, marker);
			}
			zaldaNia.jalsaTro.Algorithms.IDataAccessor selection = new PresenceSelection(selected);
			this.PlaceLabels(gl, selection);
		}

		/// <summary>
		/// Solver effort grows with the sum of nodes, edges and labels. For example, 300 nodes, 400
		/// edges and 500 labels give 1200, which is over 1000, so the effort is 10. A sum of
		/// exactly 1000 still gets 5, and exactly 5000 gets 10.
		/// </summary>
		internal virtual void ConfigureSolver(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.IDataAccessor selection, int labelCount) {
			LabelingSolver solver = new LabelingSolver();
			int size = g.NodeCount + g.EdgeCount + labelCount;
			if (size > 5000) {
				solver.SetEffort(20.0);
			} else if (size > 1000) {
				solver.SetEffort(10.0);
			} else {
				solver.SetEffort(5.0);
			}
			solver.SetMaxWeight(35.0);
			solver.SetMinWeight(5.0);
			solver.SetUseProfit(true);
			solver.SetUseOverlapPenalty(true);
			solver.SetTrace(false);
			solver.Solve(g, selection);
		}

		/// <summary>
		/// A node label counts as fixed internal only when its box lies inside the node bounds
		/// within Epsilon and its model is not free. MoveInternalNodeLabels set to true bypasses
		/// this check.
		/// </summary>
		private static bool IsFixedInternalLabel(zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD nodeBox, INodeLabelLayout label) {
			return zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle.Contains(new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(nodeBox), label.OrientedBox, Epsilon) && !IsFreeModel(label.LabelModel);
		}

		/// <summary>
		/// A model counts as free when, for each test box, the box it computes back from the
		/// parameter it created for that box stays within that box, up to a tolerance of 1.0. The
		/// first failure returns false. OffsetNodeLabelModel is accepted without the test.
		/// </summary>
		private static bool IsFreeModel(INodeLabelModel model) {
			if (model is OffsetNodeLabelModel) {
				return true;
			}
			for (int i = 0; i < TestBoxes.Length; i++) {
				object parameter = model.CreateParameter(TestBoxes[i], TestNodeLayout);
				zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle box = model.CalculateLabelBox(TestBoxes[i].Size, TestNodeLayout, parameter);
				if (!zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle.Contains(TestBoxes[i], box, 1.0)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Builds one item per label. The array is sized by CountLabels, and the index runs over
		/// node labels first and then edge labels, so item i sits at position i. After that, both
		/// overlap passes mark candidates before the items are returned.
		/// </summary>
		private LabelItem[] CreateLabelItems(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IDataAccessor selection) {
			zaldaNia.jalsaTro.Algorithms.IDataAccessor modelProvider = graph.GetDataProvider(LabelModelDpKey);
			// CountLabels walks the same cursors as the fill loops below; if the graph changed
			// between the two walks, the index would go past the array end.
			LabelItem[] items = new LabelItem[CountLabels(graph)];
			int index = 0;
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next()) {
				zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
				zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD nodeBox = graph.GetBounds(node);
				INodeLabelLayout[] nodeLabels = graph.GetNodeLabelLayouts(node);
				for (int i = 0; i < nodeLabels.Length; i++) {
					items[index] = new LabelItem(index, nodeLabels[i]);
					bool fixedLabel;
					// The precedence runs from top to bottom: node label placement switched off,
					// then fixed internal label, then no selection (free), then the selection's
					// answer.
					if (!this.placeNodeLabels) {
						fixedLabel = true;
					} else if (!moveInternalNodeLabels && IsFixedInternalLabel(nodeBox, nodeLabels[i])) {
						fixedLabel = true;
					} else if (selection == null) {
						fixedLabel = false;
					} else {
						fixedLabel = !selection.GetBool(nodeLabels[i]);
					}
					items[index].SetFixed(fixedLabel);
					INodeLabelModel nodeModel;
					// The provider must map each label to a model of the matching node or edge
					// type, or the cast throws. Without a provider, a null model goes to the
					// candidate factory.
					if (modelProvider != null) {
						nodeModel = (INodeLabelModel) modelProvider.Get(nodeLabels[i]);
					} else {
						nodeModel = null;
					}
					zaldaNia.jalsaTro.Algorithms.DoublyLinkedList nodeCandidates = LabelCandidateFactory.CreateCandidates(graph, node, nodeLabels[i], nodeModel, fixedLabel);
					items[index].SetCandidates(nodeCandidates);
					index++;
				}
			}
			for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next()) {
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				IEdgeLabelLayout[] edgeLabels = graph.GetEdgeLabelLayouts(edge);
				for (int i = 0; i < edgeLabels.Length; i++) {
					items[index] = new LabelItem(index, edgeLabels[i]);
					bool fixedLabel;
					if (!this.placeEdgeLabels) {
						fixedLabel = true;
					} else if (selection == null) {
						fixedLabel = false;
					} else {
						fixedLabel = !selection.GetBool(edgeLabels[i]);
					}
					items[index].SetFixed(fixedLabel);
					IEdgeLabelModel edgeModel;
					if (modelProvider != null) {
						edgeModel = (IEdgeLabelModel) modelProvider.Get(edgeLabels[i]);
					} else {
						edgeModel = null;
					}
					zaldaNia.jalsaTro.Algorithms.DoublyLinkedList edgeCandidates = LabelCandidateBuilder.BuildCandidates(graph, edge, edgeLabels[i], edgeModel, fixedLabel, this.useAlternativeSideHandling, this.autoFlipping);
					items[index].SetCandidates(edgeCandidates);
					index++;
				}
			}
			// Node overlaps are marked before edge overlaps. Both passes work on the same
			// candidate lists.
			ResolveNodeOverlaps(graph, items);
			ResolveEdgeOverlaps(graph, items);
			return items;
		}

		/// <summary>
		/// Node boxes and all candidate boxes go into one list, so the intersection finder reports
		/// mixed pairs to the callback, which ignores every pair that is not a label and a node.
		/// </summary>
		internal virtual void ResolveNodeOverlaps(LayoutGraph gd, LabelItem[] labels) {
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList boxes = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = gd.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next()) {
				boxes.Add(new NodeBox(gd.GetBounds(nodeCursor.Node), nodeCursor.Node));
			}
			for (int i = 0; i < labels.Length; i++) {
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = labels[i].GetCandidates();
				for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = candidates.Cursor(); cursor.Ok; cursor.Next()) {
					boxes.Add(cursor.Current);
				}
			}
			zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.Intersect(boxes, new NodeOverlapIntersector(gd, this.groupingHelper));
			if (removeNodeOverlaps) {
				for (int i = 0; i < labels.Length; i++) {
					zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = labels[i].GetCandidates();
					zaldaNia.jalsaTro.Algorithms.LinkedNode cell = candidates.FirstCell;
					while (cell != null) {
						PlacedLabel box = (PlacedLabel) cell.Info;
						if (box.NodeOverlapPenalty > 0.0) {
							candidates.RemoveCell(cell);
						}
						cell = cell.Previous();
					}
				}
			}
		}

		/// <summary>
		/// Candidates and every segment of every edge path go into one list. Only label-segment
		/// pairs are acted on by the callback.
		/// </summary>
		internal virtual void ResolveEdgeOverlaps(LayoutGraph gd, LabelItem[] labels) {
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList items = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			for (int i = 0; i < labels.Length; i++) {
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = labels[i].GetCandidates();
				for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = candidates.Cursor(); cursor.Ok; cursor.Next()) {
					items.Add(cursor.Current);
				}
			}
			for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = gd.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next()) {
				zaldaNia.jalsaTro.Algorithms.Geometry.PointPath path = gd.GetPath(edgeCursor.Edge);
				for (zaldaNia.jalsaTro.Algorithms.Geometry.ILineSegmentCursor segmentCursor = path.GetLineSegments(); segmentCursor.Ok; segmentCursor.Next()) {
					zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment segment = segmentCursor.LineSegment;
					items.Add(new EdgeLineSegment(segment, edgeCursor.Edge));
				}
			}
			// The group-overlap flag is copied into the callback at this point, so it applies to
			// this pass as it stands now.
			zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.Intersect(items, new EdgeOverlapIntersector(gd, this.edgeGroupOverlapAllowed));
			if (removeEdgeOverlaps) {
				for (int i = 0; i < labels.Length; i++) {
					zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = labels[i].GetCandidates();
					zaldaNia.jalsaTro.Algorithms.LinkedNode cell = candidates.FirstCell;
					while (cell != null) {
						PlacedLabel box = (PlacedLabel) cell.Info;
						if (box.EdgeOverlapPenalty > 0.0) {
							candidates.RemoveCell(cell);
						}
						cell = cell.Previous();
					}
				}
			}
		}

		private static int CountLabels(LayoutGraph graph) {
			int count = 0;
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next()) {
				count += graph.GetNodeLabelLayouts(nodeCursor.Node).Length;
			}
			for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next()) {
				count += graph.GetEdgeLabelLayouts(edgeCursor.Edge).Length;
			}
			return count;
		}

		/// <summary>
		/// With a profit model set, its value is returned unchanged.
		/// </summary>
		public virtual double ComputeProfit(PlacedLabel l) {
			double profit = 0.0;
			if (profitModel != null) {
				return profitModel.CalculateProfit(l);
			}
			// Without a profit model every candidate is worth 1: the parameters that tell a spot along the
			// edge are EdgeLabelModel's, another version that stays out of the build.
			profit = 1.0;
			return profit;
		}

		/// <summary>
		/// Null until a run with StoreRects enabled has happened.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList Rects {
			get { return this.rects; }
		}

		public virtual bool StoreRects {
			get { return this.storeRects; }
			set { this.storeRects = value; }
		}

		/// <summary>
		/// Reuses the existing list after clearing it, so Rects only holds the candidates of the
		/// most recent run.
		/// </summary>
		private void StoreCandidateRects(LabelItem[] labels) {
			if (!this.storeRects) {
				return;
			}
			if (this.rects != null) {
				this.rects.Clear();
			} else {
				this.rects = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			}
			for (int i = 0; i < labels.Length; i++) {
				zaldaNia.jalsaTro.Algorithms.DoublyLinkedList candidates = labels[i].GetCandidates();
				for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = candidates.Cursor(); cursor.Ok; cursor.Next()) {
					this.rects.Add(cursor.Current);
				}
			}
		}

		public virtual bool EdgeGroupOverlapAllowed {
			get { return this.edgeGroupOverlapAllowed; }
			set { this.edgeGroupOverlapAllowed = value; }
		}

		/// <summary>
		/// The provider under this key supplies the label model for each label layout, node and
		/// edge labels alike.
		/// </summary>
		public static readonly object LabelModelDpKey = "y.layout.labeling.AbstractLabelingAlgorithm.LABEL_MODEL_DPKEY";

		/// <summary>
		/// The presence of any provider under this key skips every node-size check; its contents
		/// are never read.
		/// </summary>
		private static readonly string NodeSizeCheckedDpKey = "y.layout.labeling.ABSTRACT_LABELING_ALGORITHM_NODE_SIZE_CHECKED_DPKEY";

		/// <summary>
		/// Sample label boxes that IsFreeModel runs through a model, together with TestNodeLayout.
		/// </summary>
		private static readonly zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle[] TestBoxes = new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle[] { new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(15.0, 5.0, 30.0, 10.0, 1.0, 0.0), new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(-15.0, -15.0, 100.0, 30.0, 0.5, 0.5), new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(50.0, 90.0, 40.0, 15.0, 0.0, -1.0) };

		private static readonly INodeLayout TestNodeLayout = new NodeLayout(0.0, 0.0, 30.0, 30.0);

		/// <summary>
		/// Answers true for an object exactly when the map holds a non-null value for it.
		/// </summary>
		private sealed class PresenceSelection : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor {
			private readonly zaldaNia.jalsaTro.Util.HashMapping map;

			public PresenceSelection(zaldaNia.jalsaTro.Util.HashMapping map) {
				this.map = map;
			}

			public override bool GetBool(object obj) {
				return !(this.map.Get(obj) == null);
			}
		}

		internal class NodeOverlapIntersector : zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.IntersectionCallback {
			internal zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping;

			internal LayoutGraph graph;

			public NodeOverlapIntersector(LayoutGraph graph, zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy grouping) : base() {
				this.grouping = grouping;
				this.graph = graph;
			}

			/// <summary>
			/// The order of the pair does not matter. If both objects are labels or both are nodes,
			/// one of the two variables stays null and nothing is marked.
			/// </summary>
			public virtual void TestIntersection(object o1, object o2) {
				PlacedLabel label = null;
				zaldaNia.jalsaTro.Algorithms.Node node = null;
				if (o1 is PlacedLabel) {
					label = (PlacedLabel) o1;
				} else if (o1 is NodeBox) {
					node = ((NodeBox) o1).node;
				}
				if (o2 is PlacedLabel) {
					label = (PlacedLabel) o2;
				} else if (o2 is NodeBox) {
					node = ((NodeBox) o2).node;
				}
				if (label == null || node == null) {
					return;
				}
				// An exact geometric test; the intersection finder may report pairs whose boxes do
				// not truly meet.
				if (!zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle.IntersectsRectangle(label.Box, this.graph.GetBounds(node), Epsilon)) {
					return;
				}
				// Node labels marked internal never get a node-overlap penalty, from their own
				// node or from any other node they cross.
				if (label is PlacedLabel2) {
					PlacedLabel2 nodeLabel = (PlacedLabel2) label;
					if (nodeLabel.Internal) {
						return;
					}
					// For a group node, the walk starts at the label's own node and climbs its
					// ancestors. If the group is that node or one of its ancestors and fully
					// encloses the label bounds, the overlap is allowed.
					if (this.grouping != null && this.grouping.IsGroupNode(node)) {
						INodeLayout nodeLayout = this.graph.GetNodeLayout(node);
						zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD labelBounds = nodeLabel.BoundingBox;
						zaldaNia.jalsaTro.Algorithms.Node owner = this.graph.GetNodeForLabelLayout((INodeLabelLayout) nodeLabel.Owner);
						while (owner != null) {
							if (owner == node && Encloses(nodeLayout, labelBounds)) {
								return;
							}
							owner = this.grouping.GetParent(owner);
						}
					}
				} else if (label is PlacedLabelWithOwner) {
					// For an edge label, only proper ancestors of the source and target are
					// checked, not the end nodes themselves. A group that contains an end node and
					// encloses the label allows the overlap.
					if (this.grouping != null && this.grouping.IsGroupNode(node)) {
						PlacedLabelWithOwner edgeLabel = (PlacedLabelWithOwner) label;
						zaldaNia.jalsaTro.Algorithms.Edge edge = this.graph.GetEdgeForLabelLayout((IEdgeLabelLayout) edgeLabel.Owner);
						INodeLayout nodeLayout = this.graph.GetNodeLayout(node);
						zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD labelBounds = edgeLabel.BoundingBox;
						for (zaldaNia.jalsaTro.Algorithms.Node ancestor = this.grouping.GetParent(edge.Source); ancestor != null; ancestor = this.grouping.GetParent(ancestor)) {
							if (ancestor == node && Encloses(nodeLayout, labelBounds)) {
								return;
							}
						}
						for (zaldaNia.jalsaTro.Algorithms.Node ancestor = this.grouping.GetParent(edge.Target); ancestor != null; ancestor = this.grouping.GetParent(ancestor)) {
							if (ancestor == node && Encloses(nodeLayout, labelBounds)) {
								return;
							}
						}
					}
				}
				// Penalties only ever get set to 1.0 here and are never reset, so one overlapping
				// node is enough to mark a candidate.
				label.NodeOverlapPenalty = 1.0;
			}

			/// <summary>
			/// The check is inclusive, so touching borders still count as enclosed. For example,
			/// node (0,0,100,50) encloses bounds (10,10,20,10) because 0&lt;=10, 0&lt;=10,
			/// 100&gt;=30 and 50&gt;=20.
			/// </summary>
			private static bool Encloses(INodeLayout nodeLayout, zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD bounds) {
				return nodeLayout.X <= bounds.X && nodeLayout.Y <= bounds.Y && nodeLayout.X + nodeLayout.Width >= bounds.X + bounds.Width && nodeLayout.Y + nodeLayout.Height >= bounds.Y + bounds.Height;
			}
		}

		/// <summary>
		/// Sets EdgeOverlapPenalty on candidates that cross an edge segment, with exemptions for
		/// edges in the same port group and for internal labels on their own edge.
		/// </summary>
		internal class EdgeOverlapIntersector : zaldaNia.jalsaTro.Algorithms.Geometry.IntersectionFinder.IntersectionCallback {
			internal LayoutGraph graph;

			internal bool allowEdgeGroupOverlap;

			internal EdgeOverlapIntersector(LayoutGraph graph, bool allowEdgeGroupOverlap) : base() {
				this.allowEdgeGroupOverlap = allowEdgeGroupOverlap;
				this.graph = graph;
			}

			public virtual void TestIntersection(object o1, object o2) {
				PlacedLabel label = null;
				EdgeLineSegment segment = null;
				if (o1 is PlacedLabel) {
					label = (PlacedLabel) o1;
				} else if (o1 is EdgeLineSegment) {
					segment = (EdgeLineSegment) o1;
				}
				if (o2 is PlacedLabel) {
					label = (PlacedLabel) o2;
				} else if (o2 is EdgeLineSegment) {
					segment = (EdgeLineSegment) o2;
				}
				if (label == null || segment == null) {
					return;
				}
				// When group overlaps are allowed, an edge label may cross a segment of an edge
				// that shares its source group id, or failing that its target group id. A null id
				// on the segment's edge never matches.
				if (this.allowEdgeGroupOverlap && segment.GetEdge() != null && label.Owner is IEdgeLabelLayout) {
					zaldaNia.jalsaTro.Algorithms.Edge edge = segment.GetEdge();
					zaldaNia.jalsaTro.Algorithms.IDataAccessor groupIds = this.graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
					object groupId = groupIds == null ? null : groupIds.Get(edge);
					if (groupId != null && groupId.Equals(groupIds.Get(this.graph.GetEdgeForLabelLayout((IEdgeLabelLayout) label.Owner)))) {
						return;
					}
					groupIds = this.graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
					groupId = groupIds == null ? null : groupIds.Get(edge);
					if (groupId != null && groupId.Equals(groupIds.Get(this.graph.GetEdgeForLabelLayout((IEdgeLabelLayout) label.Owner)))) {
						return;
					}
				}
				// An internal edge label is allowed to lie on its own edge's path.
				if (label.Internal && label.Owner is IEdgeLabelLayout && this.graph.GetEdgeForLabelLayout((IEdgeLabelLayout) label.Owner) == segment.GetEdge()) {
					return;
				}
				if (zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle.IntersectsLine(label.Box, segment, Epsilon)) {
					label.EdgeOverlapPenalty = 1.0;
				}
			}
		}

		/// <summary>
		/// Keeps the segment's two end points together with the edge it came from, so the callback
		/// can relate the segment to a label's owner edge.
		/// </summary>
		internal class EdgeLineSegment : zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment {
			internal zaldaNia.jalsaTro.Algorithms.Edge edge;

			internal EdgeLineSegment(zaldaNia.jalsaTro.Algorithms.Geometry.LineSegment segment, zaldaNia.jalsaTro.Algorithms.Edge edge) : base(segment.FirstEndPoint, segment.SecondEndPoint) {
				this.edge = edge;
			}

			internal virtual zaldaNia.jalsaTro.Algorithms.Edge GetEdge() {
				return edge;
			}
		}

		/// <summary>
		/// Copies a node's bounds and records the node, so the node-overlap callback can tell node
		/// boxes from label candidates and find the node again.
		/// </summary>
		internal sealed class NodeBox : zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD {
			internal zaldaNia.jalsaTro.Algorithms.Node node;

			public NodeBox(zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD rect, zaldaNia.jalsaTro.Algorithms.Node node) : base(rect.originX, rect.originY, rect.WidthValue, rect.HeightValue) {
				this.node = node;
			}
		}
	}
}
