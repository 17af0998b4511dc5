/*
 * Runs a conflict-graph labeling pass: every label candidate becomes a node of a separate conflict
 * graph, and two candidates whose boxes intersect are joined by an edge whose cost comes from
 * their overlap. Overlaps with graph nodes and edge segments are not turned into edges; they are
 * passed to a LabelProfitModel built from one row of ProfitParameters. Label builds the graph and,
 * unless the criterion is None, splits it into groups of labels whose candidates are linked
 * through conflicts. Each group is then shown alone in the conflict graph, and the abstract
 * SelectIndependentSet picks the candidates to keep. ApplyIndependentSet places the kept
 * candidates and marks every other label as unplaced.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using Object = System.Object;

namespace zaldaNia.jalsaTro.Layout.Labeling
{

	/// <summary>
	/// Base class for labelers that build a conflict graph of label candidates and
	/// select an independent set of candidates from it.
	/// </summary>
	public abstract class ConflictGraphLabeler2 : AbstractLabelingAlgorithm
	{
		/// <summary>
		/// The criterion holds an OverlapCriterion cast to sbyte. Value 0 and value 4 (None) are
		/// checked directly: None turns off the profit model, overlap recording, edge costs and
		/// group splitting, and both values put the solver into fast mode.
		/// </summary>
		private const sbyte CriterionFast = 0;
		private const sbyte CriterionNone = 4;

		/// <summary>
		/// Constructs a new labeler instance.
		/// </summary>
		public ConflictGraphLabeler2()
		{
			this.groupHierarchy = null;
		}

		private bool splitIntoGroups = true;
		/// <summary>
		/// The setter of CustomProfitModelRatio clamps this value to the range 0 to 1.
		/// </summary>
		private double customProfitModelRatio = 0.1;
		private GroupHierarchy groupHierarchy;

	    /// <summary>
	    /// Set at the start of Label and cleared once a run completes; conflict collection and
	    /// CreateProfitModel read it.
	    /// </summary>
	    protected LayoutGraph graph;
	    protected zaldaNia.jalsaTro.Algorithms.Graph conflictGraph;
	    /// <summary>
		/// NodeMap for boxes of nodeCandidates
		/// </summary>
	    protected zaldaNia.jalsaTro.Algorithms.INodeMap nodesToBoxes;
		/// <summary>
		/// Hashmap for labelCandidates to conflicts. The conflicts are identified by the 
		/// box of the labelCandidate.
		/// </summary>
	    protected zaldaNia.jalsaTro.Util.DataMap boxesToNodes;
		/// <summary>
		/// NodeMap for node to node index in conflict graph
		/// </summary>
	    protected zaldaNia.jalsaTro.Algorithms.INodeMap nodesToID;
        /// <summary>
        /// Holds one cost per label-label conflict edge, written by SetEdgeCost. When the criterion
        /// is None it stays unset.
        /// </summary>
        internal zaldaNia.jalsaTro.Algorithms.IEdgeMap EdgeCosts;

		/// <summary>
		/// Also used as the row index into ProfitParameters.
		/// </summary>
		private sbyte criterion;
        /// <summary>
        /// Receives the labels of one group, or all labels, in the order that the nodesToID values
        /// index. The returned conflict nodes must be mapped in nodesToBoxes, because
        /// ApplyIndependentSet looks both maps up for each of them.
        /// </summary>
        abstract internal NodeList SelectIndependentSet(LabelItem[] labels);

		/// <summary>
		/// The weight of the custom profit model when it is combined with the internal one.
		/// <para>
		/// if set to a value &lt; 0 the value is 0
		/// if set to a value &gt; 1 the value is 1
		/// </para>
		/// </summary>
		public virtual double CustomProfitModelRatio
		{
			set
			{
				// Values outside the range are clamped, so 1.5 is stored as 1 and -0.2 as 0.
				if (value > 1)
				{
					this.customProfitModelRatio = 1;
				}
				else if (value < 0)
				{
					this.customProfitModelRatio = 0;
				}
				else
				{
					this.customProfitModelRatio = value;
				}
			}
			get
			{
				return this.customProfitModelRatio;
			}
		}

		/// <summary>
		/// The quality/speed trade-off of the labeler.
		/// The quality setting controls a number of internal parameters. 
		/// </summary>
		public virtual OverlapCriterion ModelSelection
		{
			set
			{
				// Choosing None also turns off the split into groups, so Label then solves all
				// labels in one call.
				this.criterion = (sbyte) value;
				if (value != OverlapCriterion.None)
				{
					this.splitIntoGroups = true;
				}
				else
				{
					this.splitIntoGroups = false;
				}
			}
			get
			{
				return (OverlapCriterion) this.criterion;
			}
		}

		/// <exception cref="Exception"/>
		internal override void Label(LayoutGraph graph, LabelItem[] labels)
		{
			// Steps run in a fixed order: profit model, conflict graph, optional grouping,
			// selection per group, then cleanup. The profit model is saved here and restored in
			// the finally block even if a step throws.
			this.graph = graph;
			this.boxesToNodes = new HashMapping();
			this.groupHierarchy = new GroupHierarchy(graph);
			IProfitModel profitModel = this.ProfitModel;
			bool hadProfitModel = this.hasProfitModel;
			try
			{
				// Must run before BuildConflictGraph, because the conflict handlers cast
				// ProfitModel to LabelProfitModel and record overlaps in it. CreateProfitModel
				// reads the current model as its custom part before it is replaced.
				if (this.criterion != CriterionNone)
				{
					this.ProfitModel = this.CreateProfitModel(labels);
				}
				this.BuildConflictGraph(labels);
				if (this.splitIntoGroups)
				{
					// Each group hides every other part of the conflict graph. It then renumbers
					// nodesToID to indexes within the group, so that those IDs match the positions
					// in the array passed to the selection.
					LabelGroup[] mpixes = this.SplitIntoGroups(labels);
					for (int i = 0; i < mpixes.Length; ++i)
					{
						LabelGroup mpi = mpixes[i];
						mpi.ResetConflictGraph();
						mpi.AssignNodeIds();
						LabelItem[] mpilabels = mpi.GetLabels();
						NodeList mis = this.SelectIndependentSet(mpilabels);
						this.ApplyIndependentSet(mpilabels, mis);
					}
				}
				else
				{
					NodeList mis = this.SelectIndependentSet(labels);
					this.ApplyIndependentSet(labels, mis);
				}
				// Only reached on success; the finally block still restores the profit model and
				// disposes the group hierarchy after a failure.
				this.conflictGraph.Clear();
				this.graph = null;
			}
			finally
			{
				this.ProfitModel = profitModel;
				this.hasProfitModel = hadProfitModel;
				this.groupHierarchy.Dispose();
			}
		}

		/// <exception cref="Exception"/>
		internal override void ConfigureSolver(LayoutGraph g, IDataAccessor selection, int labelCount)
		{
			LabelingSolver solver = new LabelingSolver();
			// The solver size grows with the problem. For example, 800 nodes, 300 edges and 100
			// labels give 1200, which is above 1000 but not above 5000, so 10 members are used.
			int edgeLoops = g.NodeCount + g.EdgeCount + labelCount;
			if (edgeLoops > 5000)
			{
				solver.SetMaximumIlpOperationMembers(20);
			}
			else if (edgeLoops > 1000)
			{
				solver.SetMaximumIlpOperationMembers(10);
			}
			else
			{
				solver.SetMaximumIlpOperationMembers(5);
			}
			solver.SetIlpOperationLimit(35);
			solver.SetIlpIterationsPerMember(5);
			solver.SetImproveWithMixedIntegerIlp(true);
			solver.SetUseHeuristics(true);
			solver.SetFastMode((this.criterion == CriterionFast) || (this.criterion == CriterionNone));
			solver.Solve(g, selection);
		}

		/// <summary>
		/// One row per criterion. Columns are read as: 0 node overlap weight, 1 edge overlap
		/// weight, 2 base cost, 3 node label weight, 4 label overlap weight, 5 edge label weight, 6
		/// distance weight, 7 position weight.
		/// </summary>
		private static readonly double[][] ProfitParameters = new double[][]
		                                       	{
		                                       		new double[] {5, 1, 1, 8, 3, 5, 2, 5}, new double[] {5, 1, 1, 1, 1, 1, 1, 5},
		                                       		new double[] {1, 1, 1, 8, 3, 1, 1, 5}, new double[] {1, 5, 1, 1, 1, 1, 0, 5}
		                                       	};

		/// <summary>
		/// Holds one connected part of the conflict graph: its candidate nodes, the conflict edges
		/// between them and the labels they belong to. It reads and writes the labeler's shared
		/// maps.
		/// </summary>
		internal class LabelGroup
		{
			private NodeList nodes;
			private EdgeList edges;
			private DoublyLinkedList labels;
			private readonly ConflictGraphLabeler2 labeler;


			public LabelGroup(ConflictGraphLabeler2 labeler)
			{
				this.labeler = labeler;
				nodes = new NodeList();
				edges = new EdgeList();
				labels = new DoublyLinkedList();
			}

			public virtual void AddNode(Node node)
			{
				nodes.Add(node);
			}

			public virtual void AddEdge(Edge edge)
			{
				edges.Add(edge);
			}

			public virtual void AddLabel(LabelItem label)
			{
				labels.Add(label);
			}

			public override string ToString()
			{
				LabelItem[] am = GetLabels();
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				for (int i = 0; i < am.Length; i++)
				{
					s.Append(am[i] + "\n");
				}
				return s.ToString();
			}

			public virtual LabelItem[] GetLabels()
			{
				LabelItem[] am = new LabelItem[this.labels.Count];
				int ai = 0;
				for (ICursor ad = this.labels.Cursor(); ad.Ok; ad.Next())
				{
					am[ai++] = (LabelItem) ad.Current;
				}
				return am;
			}

			/// <summary>
			/// Gives every candidate of a label that label's position in this group's list. For
			/// labels [A, B], A's candidates get 0 and B's get 1. The counter advances even for a
			/// label with no candidates, so IDs stay aligned with the array from GetLabels.
			/// </summary>
			public virtual void AssignNodeIds()
			{
				int ai = 0;
				var e = labels.Cursor();
				while(e.Ok)
				{
					var lb = (LabelItem) e.Current;
					var cands = lb.GetCandidates();
					var el = cands != null ? cands.Cursor() : null;
					while(el != null && el.Ok)
					{
						var lc = (PlacedLabel)el.Current;
						var n = (Node) labeler.boxesToNodes.Get(lc);
						labeler.nodesToID.SetInt(n,ai);
						el.Next();
					}
					++ai;
					e.Next();
				}
				
			}

			public virtual void ResetConflictGraph()
			{
				// Hides every conflict node, then restores only this group's nodes and edges, so
				// the selection sees just this group. Nodes are restored before edges, so each
				// edge's endpoints are already back.
				var nenum = labeler.conflictGraph.CreateNodeCursor();
				while(nenum.Ok)
				{
					labeler.conflictGraph.Hide(nenum.Node);
					nenum.Next();
				}
				var nodeenum = nodes.Nodes();
				while(nodeenum.Ok)
				{
					labeler.conflictGraph.Unhide(nodeenum.Node);
					nodeenum.Next();
				}
				var eenum = edges.Edges();
				while(eenum.Ok)
				{
					labeler.conflictGraph.Unhide(eenum.Edge);
					eenum.Next();
				}
			}
		}


		/// <summary>
		/// Puts graph nodes, edge segments and candidate boxes into one list for the intersection
		/// finder, each tagged with its kind. For a box, element is the owning edge or node, or
		/// null.
		/// </summary>
		internal class ConflictItem : IBoundingBoxProvider
		{
			internal const sbyte NodeKind = 0;
			internal const sbyte SegmentKind = 1;
			internal const sbyte BoxKind = 2;
			private PlacedLabel box;
			private Object element;
			private IBoundingBoxProvider bounds;
			private sbyte kind;


			internal ConflictItem(Object element, IBoundingBoxProvider bounds, sbyte kind)
			{
				this.element = element;
				this.bounds = bounds;
				this.kind = kind;
				box = null;
			}

			internal ConflictItem(Object element, PlacedLabel box, sbyte kind)
			{
				this.element = element;
				this.box = box;
				this.bounds = box.BoundingBox;
				this.kind = kind;
			}

			public virtual Object GetElement()
			{
				return this.element;
			}

			public virtual IBoundingBoxProvider GetBounds()
			{
				return this.bounds;
			}

			public virtual sbyte GetKind()
			{
				return kind;
			}

			public virtual PlacedLabel GetBox()
			{
				return box;
			}

			public virtual RectangleD BoundingBox
			{
				get
				{
					return this.bounds.BoundingBox;
				}
			}
		}

		internal class IntersectionHandler : IntersectionFinder.IntersectionCallback
		{
			private readonly ConflictGraphLabeler2 labeler;

			public virtual void TestIntersection(Object o1, Object o2)
			{
				ConflictItem p1 = (ConflictItem) o1;
				ConflictItem p2 = (ConflictItem) o2;
				ConflictItem v1 = null;
				ConflictItem l2 = null;
				// Pairs that do not include a box are ignored, so node-node, node-segment and
				// segment-segment hits never create conflicts. When both items are boxes, p1 is
				// used as the box.
				if (p1.GetKind() == ConflictItem.BoxKind)
				{
					v1 = p1;
					l2 = p2;
				}
				else if (p2.GetKind() == ConflictItem.BoxKind)
				{
					v1 = p2;
					l2 = p1;
				}
				if (v1 != null)
				{
					PlacedLabel lc = v1.GetBox();
					if (l2.GetKind() == ConflictItem.NodeKind)
					{
						// labels without owner and labels of the node itself do not conflict with it
						if (v1.GetElement() == null || l2.GetElement() == v1.GetElement())
						{
							return;
						}
						//label-node conflict
						Object n2 = l2.GetElement();
						this.labeler.AddNodeConflict(lc, (Node) n2, l2.BoundingBox);
					}
					else if (l2.GetKind() != ConflictItem.BoxKind)
					{
						//label-edge conflict
						Object e2 = l2.GetElement();
						this.labeler.AddEdgeConflict(lc, (Edge) e2, (LineSegment)l2.GetBounds());
					}
					else
					{
						//label-label conflict
						PlacedLabel lc1 = lc;
						// Both boxes map back to their conflict nodes through boxesToNodes, which
						// CreateConflictNodes filled.
						PlacedLabel lc2 = l2.GetBox();
						Node n1 = (Node) this.labeler.boxesToNodes.Get(lc1);
						Node n2 = (Node) this.labeler.boxesToNodes.Get(lc2);
						Edge e = this.labeler.conflictGraph.CreateEdge(n1, n2);
						this.labeler.SetEdgeCost(lc1, lc2, e);
					}
				}
			}

			internal IntersectionHandler(ConflictGraphLabeler2 labeler)
			{
				this.labeler = labeler;
			}
		}

		private void CollectConflicts(LayoutGraph layoutGraph)
		{
			// Runs before the group helper nodes exist, so at this point every conflict node is a
			// candidate with a box in nodesToBoxes.
			DoublyLinkedList l = new DoublyLinkedList();
			for (var nenum = layoutGraph.CreateNodeCursor(); nenum.Ok; nenum.Next())
			{
				Node n = nenum.Node;
				l.Add(new ConflictItem(n, layoutGraph.GetBounds(n), ConflictItem.NodeKind));
			}

			for (IEdgeCursor eenum = layoutGraph.CreateEdgeCursor(); eenum.Ok; eenum.Next())
			{
				Edge e = eenum.Edge;
				// A path with k points yields k-1 segments, one for each pair of consecutive
				// points.
				ICursor c = layoutGraph.GetPath(e).Cursor();
				Point2D lastPoint = (Point2D) c.Current;
				c.Next();
				while (c.Ok)
				{
					Point2D p = (Point2D) c.Current;
					l.Add(new ConflictItem(e,
					             new LineSegment(lastPoint, p),
					             ConflictItem.SegmentKind));
					lastPoint = p;
					c.Next();
				}
			}

			// Each candidate is tagged with its owner element so that TestIntersection can skip a
			// conflict between a node label and its own node.
			for (INodeCursor boxEnum = this.conflictGraph.CreateNodeCursor(); boxEnum.Ok; boxEnum.Next())
			{
				PlacedLabel lc = (PlacedLabel) this.nodesToBoxes.Get(boxEnum.Node);
				Object owner = lc.Owner;
				if (owner is IEdgeLabelLayout)
				{
					Edge edge = layoutGraph.GetEdgeForLabelLayout((IEdgeLabelLayout) owner);
					l.Add(new ConflictItem(edge, lc, ConflictItem.BoxKind));
				}
				else if (owner is INodeLabelLayout)
				{
					Node source = layoutGraph.GetNodeForLabelLayout((INodeLabelLayout) owner);
					l.Add(new ConflictItem(source, lc, ConflictItem.BoxKind));
				}
				else
				{
					l.Add(new ConflictItem(null, lc, ConflictItem.BoxKind));
				}
			}
			IntersectionFinder.Intersect(l, new ConflictGraphLabeler2.IntersectionHandler(this));
		}

		internal virtual double GetBaseCost()
		{
			// Reads column 2 of the current criterion's row.
			return ProfitParameters[(int) this.criterion][2];
		}

		internal virtual IProfitModel CreateProfitModel(LabelItem[] labels)
		{
			// Weights come from the criterion's row. A user model already set is kept as the
			// custom part and weighted by customProfitModelRatio.
			LabelProfitModel gm = new LabelProfitModel(labels, this.graph);
			gm.SetNodeOverlapWeight(ProfitParameters[(int) this.criterion][0]);
			gm.SetEdgeOverlapWeight(ProfitParameters[(int) this.criterion][1]);
			gm.SetLabelOverlapWeight(ProfitParameters[(int) this.criterion][4]);
			gm.SetNodeLabelWeight(ProfitParameters[(int) this.criterion][3]);
			gm.SetEdgeLabelWeight(ProfitParameters[(int) this.criterion][5]);
			gm.SetDistanceWeight(ProfitParameters[(int) this.criterion][6]);
			gm.SetPositionWeight(ProfitParameters[(int) this.criterion][7]);
			if (this.hasProfitModel)
			{
				gm.SetCustomModel(this.ProfitModel);
				gm.SetCustomModelRatio(this.customProfitModelRatio);
			}
			return gm;
		}

		internal virtual void CreateConflictNodes(LabelItem[] labels)
		{
			// Creates one conflict node per candidate and records the mappings both ways, with the
			// label's index as the ID. A label with null candidates gets no node, but the index
			// still advances.
			int li = 0;
			while (li < labels.Length)
			{
				DoublyLinkedList boxes = labels[li].GetCandidates();
				if (boxes == null)
				{
					++li;
					continue;
				}
				for (var lenum = boxes.Cursor(); lenum.Ok; lenum.Next())
				{
					var lc = (PlacedLabel) lenum.Current;
					Node n = this.conflictGraph.CreateNode();
					this.nodesToBoxes.Set(n, lc);
					this.boxesToNodes.Put(lc, n);
					this.nodesToID.SetInt(n, li);
				}
				++li;
			}
		}


		/// <summary>
		/// Calculates the set of conflicts and generates the edges of the conflict graph.
		/// </summary>
		protected virtual void CreateConflictEdges()
		{
			// Only times and logs the work; CollectConflicts builds the edges.
			Organic.ChangeTracker ts = new Organic.ChangeTracker();

			zaldaNia.jalsaTro.Algorithms.Util.Logger.Log(this, "create edges in conflict graph");

			this.CollectConflicts(this.graph);

			zaldaNia.jalsaTro.Algorithms.Util.Logger.Log(this, "Time: " + ts.GetElapsedTime());
		}


		/// <summary>
		/// Computes the profit of each node of the conflict graph.
		/// </summary>
		/// <returns></returns>
		protected virtual INodeMap ComputeNodeProfits()
		{
			INodeMap pm = this.conflictGraph.CreateNodeMap();
			INodeCursor nenum = this.conflictGraph.CreateNodeCursor();
			while (nenum.Ok)
			{
				Node n = nenum.Node;
				PlacedLabel lc = (PlacedLabel) this.nodesToBoxes.Get(n);
				// Profit is the model's value minus the candidate's own overlap penalty.
				pm.SetDouble(n, this.ComputeProfit(lc) - lc.OverlapPenalty);
				nenum.Next();
			}
			return pm;
		}

		internal virtual void BuildConflictGraph(LabelItem[] labels)
		{
			this.conflictGraph = new Graph();
			this.EdgeCosts = this.conflictGraph.CreateEdgeMap();
			this.nodesToBoxes = this.conflictGraph.CreateNodeMap();
			this.nodesToID = this.conflictGraph.CreateNodeMap();
			this.CreateConflictNodes(labels);
			this.CreateConflictEdges();
		}

		protected internal virtual void AddNodeConflict(PlacedLabel lc, Node n, RectangleD nBox)
		{
			if (this.criterion != CriterionNone)
			{
				// Group nodes are skipped. The finder only matched bounding boxes, so the oriented
				// label box is retested against the node box with a tolerance of 0.001 before the
				// overlap is recorded.
				if (this.groupHierarchy == null || !this.groupHierarchy.IsGroupNode(n))
				{
					if (OrientedRectangle.IntersectsRectangle(lc.Box, nBox, 0.001))
					{
						LabelProfitModel classProfit = (LabelProfitModel) this.ProfitModel;
						classProfit.AddNodeOverlap(lc, n, nBox);
					}
				}
			}
		}

		protected internal virtual void AddEdgeConflict(PlacedLabel lc, Edge e, LineSegment eSegment)
		{
			if (this.criterion != CriterionNone)
			{
				// The oriented label box is retested against the exact segment with a tolerance of
				// 0.001; a pair whose boxes only touched is dropped.
				if (!OrientedRectangle.IntersectsLine(lc.Box, eSegment, 0.001))
				{
					return;
				}
				LabelProfitModel classProfit = (LabelProfitModel) this.ProfitModel;
				classProfit.AddEdgeOverlap(lc, e, eSegment);
			}
		}

		protected internal virtual void SetEdgeCost(PlacedLabel lc1, PlacedLabel lc2, Edge e)
		{
			if (this.criterion != CriterionNone)
			{
				// The edge cost is the overlap cost of the two candidate boxes.
				double labelLabelProfit = BoxMath.OverlapCost(lc1.Box, lc2.Box);
				this.EdgeCosts.SetDouble(e, labelLabelProfit);
			}
		}

		private LabelGroup[] SplitIntoGroups(LabelItem[] labels)
		{
			// Adds one temporary node per label and links it to that label's candidates.
			// Candidates of the same label, and any that conflict, then share a connected
			// component, and each component becomes a group.
			INodeMap satMap = this.conflictGraph.CreateNodeMap();
			Node[] mpiNodes = new Node[labels.Length];
			for (int i = 0; i < labels.Length; ++i)
			{
				mpiNodes[i] = this.conflictGraph.CreateNode();
				satMap.SetBool(mpiNodes[i], true);
			}
			INodeCursor nodeEnum = this.conflictGraph.CreateNodeCursor();
			Node n;
			while (nodeEnum.Ok)
			{
				// satMap is true only for the temporary label nodes, so this links real candidates
				// to the node of their label.
				if (!satMap.GetBool(n = nodeEnum.Node))
				{
					int id = this.nodesToID.GetInt(n);
					this.conflictGraph.CreateEdge(mpiNodes[id], n);
				}
				nodeEnum.Next();
			}
			INodeMap componentIDs = MapFactory.CreateIndexNodeMap(new int[conflictGraph.NodeCount]);
			int componentCount = ConnectivityAlgorithms.LabelComponents(conflictGraph, componentIDs);
			var mpis = new LabelGroup[componentCount];
			for (int i = 0; i < componentCount; ++i)
			{
				mpis[i] = new LabelGroup(this);
			}
			int[] compIdToMpiId = new int[labels.Length];
			nodeEnum = this.conflictGraph.CreateNodeCursor();
			while (nodeEnum.Ok)
			{
				n = nodeEnum.Node;
				if (!satMap.GetBool(n))
				{
					int compId = componentIDs.GetInt(n);
					compIdToMpiId[this.nodesToID.GetInt(n)] = compId;
					LabelGroup mpi = mpis[compId];
					mpi.AddNode(n);
					// Only candidate out-edges are read. The helper links start at the helper
					// node, so they are not included, and each conflict edge is taken once through
					// its source.
					for (IEdgeCursor edgeEnum = n.CreateOutEdgeCursor(); edgeEnum.Ok; edgeEnum.Next())
					{
						Edge e = edgeEnum.Edge;
						if (componentIDs.GetInt(e.Target) == compId)
						{
							mpi.AddEdge(e);
						}
					}
				}
				nodeEnum.Next();
			}
			this.conflictGraph.DisposeNodeMap(satMap);
			// Each label goes to the group that compIdToMpiId recorded for it through its
			// candidates.
			for (int i = 0; i < labels.Length; ++i)
			{
				LabelItem label = labels[i];
				int compId = compIdToMpiId[i];
				mpis[compId].AddLabel(label);
			}
			// Removing the helper nodes leaves the conflict graph holding candidates and conflict
			// edges only.
			for (int i = 0; i < mpiNodes.Length; ++i)
			{
				this.conflictGraph.RemoveNode(mpiNodes[i]);
			}
			return mpis;
		}

		internal virtual void ApplyIndependentSet(LabelItem[] labels, NodeList mis)
		{
			// IDs must index the same array given to SelectIndependentSet. Each chosen candidate
			// is propagated and its label marked placed.
			INodeCursor iEnum = mis.Nodes();
			while (iEnum.Ok)
			{
				Node n = iEnum.Node;
				LabelItem l = labels[this.nodesToID.GetInt(n)];
				PlacedLabel lc = (PlacedLabel) this.nodesToBoxes.Get(n);
				lc.Propagate();
				l.SetPlaced(true);
				iEnum.Next();
			}
			// Labels still not placed after this group's selection are marked unplaced.
			for (int li = 0; li < labels.Length; ++li)
			{
				LabelItem lbl = labels[li];
				if (lbl.IsPlaced())
				{
					continue;
				}
				lbl.MarkUnplaced();
			}
		}
	}
}
