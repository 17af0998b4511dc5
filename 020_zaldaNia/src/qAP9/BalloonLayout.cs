/*
 * Lays out a tree radially. Yji9 throws unless ahuU.vhuB accepts the graph, chooses a root,
 * reverses edges so each node's incoming edge comes from its parent, optionally enlarges nodes to
 * cover labels and gives every node a NodeInfo. CalcConvexHulls walks a children-first traversal
 * and lets ArrangeSubtree fit each node's children into its wedge, rotate their hulls around it
 * and merge them into the node's own hull. AssignCoordinates then turns these relative offsets
 * into positions from the root down, and labels are placed. The finally block restores node sizes,
 * edge directions and any swapped comparer.
 */
namespace qAP9
{
    /// <summary>
    /// Places nodes of a tree structure using the balloon layout algorithm.
    /// </summary>
    public class BalloonLayout : bAT6
    {
		/// <summary>
		/// When interleaved mode 2 is set and the graph has a provider under this key, its GetBool
		/// value decides interleaving for each node with more than one outgoing edge; without a
		/// provider a child-count threshold is used instead.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> InterleavedNodesDpKey= new ThhK<bool>(typeof(BalloonLayout), "BalloonLayout", "InterleavedNodesDpKey");

		/// <summary>
		/// Read by DetermineRoot only when the root node policy is 3; if hA0t.a returns null for
		/// it, the root falls back to ahuU.vhui.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> SelectedRootDpKey= new ThhK<bool>(typeof(BalloonLayout), "BalloonLayout", "SelectedRootDpKey");

		/// <summary>
		/// If the graph holds a provider under this key that is also an IDataAcceptor, Yji9 marks
		/// through it every edge it reversed toward the root, but only with integrated edge
		/// labeling on.
		/// </summary>
		[NotNull]
		internal static readonly phhg<bool> ReversedEdgesDpKey= new phhg<bool>(typeof(BalloonLayout), "BalloonLayout", "ReversedEdgesDpKey");

		/// <summary>
		/// A comparer stored under this key for the graph object aApH replaces OutEdgeComparer for
		/// one run of Yji9 and is swapped back in its finally block.
		/// </summary>
		[NotNull]
		internal static readonly mhh5<System.Collections.Generic.IComparer<object>> OutEdgeComparerDpKey= new mhh5<System.Collections.Generic.IComparer<object>>(typeof(BalloonLayout), "BalloonLayout", "OutEdgeComparerDpKey");

		private bool allowOverlaps;
		/// <summary>
		/// Values 0 to 3 are accepted; DetermineRoot maps 1, 2 and 3 to special choices and
		/// everything else, including 0, to ahuU.vhui.
		/// </summary>
		private sbyte rootNodePolicy;
		private bool fromSketchMode;
		private NqCc nodeWeights;
		/// <summary>
		/// 0 selects SortSymmetric and 1 SortAlternating, but only when no sketch mode, comparer,
		/// grouping or interleaving takes precedence in SortChildNodes.
		/// </summary>
		private sbyte childOrderingPolicy;
		private bool considerNodeLabels;
		/// <summary>
		/// 0 leaves every node non-interleaved, 1 interleaves each node with more than one outgoing
		/// edge, and 2 consults InterleavedNodesDpKey or a threshold in MarkInterleavedNodes.
		/// </summary>
		private sbyte interleavedMode;
		/// <summary>
		/// Consulted by UseRayLabeling: 2 always stacks labels as a ray, 0 does so for nodes with
		/// more than one outgoing edge, 1 for nodes with any outgoing edge.
		/// </summary>
		private sbyte nodeLabelingPolicy;
		private bool integratedNodeLabeling;
		private bool integratedEdgeLabeling;
		private bool chainStraighteningMode;
		private khli abortHandler;
		/// <summary>
		/// Indexed by each node's mApJ() value and filled in Yji9 before any other pass reads it,
		/// so GetInfo only works during a run.
		/// </summary>
		private NodeInfo[] nodeInfos;
		private lA0P groupingSupport;
		[CanBeNull]
		protected LqyC layoutGraph;
		private System.Collections.Generic.IComparer<object> outEdgeComparer;
		/// <summary>
		/// Non-null only between EnlargeNodesForLabels and the first RestoreNodeSizes, which sets
		/// it back to null so the second call in the finally block does nothing.
		/// </summary>
		private NqCc originalNodeSizes;
		private XqXT reversedEdges;
		/// <summary>
		/// Hold the caller's comparer while one taken from the graph is in use; comparerReplaced
		/// makes RestoreOutEdgeComparer act only when a swap happened.
		/// </summary>
		private System.Collections.Generic.IComparer<object> previousComparer;
		private bool comparerReplaced;
		/// <summary>
		/// Wedges are in degrees as the setters check; a root spreads its children over rootWedge,
		/// other nodes over childWedge, capped at 180 for two children in GetWedgeAngle.
		/// </summary>
		private double childWedge = 340;
		private double rootWedge = 360;
		private double minimumEdgeLength = 40;
		/// <summary>
		/// Sets the tolerance of the distance search in CalcChildArrangement as factor * wedge *
		/// 0.3, so 0.5 with a 340 wedge accepts any fitting angle sum within 51 of the wedge.
		/// </summary>
		private double compactnessFactor = 0.5;
		private int minimumNodeDistance = 10;
		private double edgeLabelSpacing = 4;
		private double nodeLabelSpacing = 4;
		/// <summary>
		/// 2 is the policy for which AlignChildren leaves child distances unchanged.
		/// </summary>
		private sbyte childAlignmentPolicy = 2;

		/// <summary>
		/// Per-node working record. The upper and lower angles are what the node's subtree needs on
		/// either side of its parent edge, Distance is the gap along X between the parent's center
		/// and the near side of the subtree hull, and convexHull with offsetX and offsetY describe
		/// that hull and the node center within it until ArrangeSubtree turns the offsets into a
		/// position relative to the parent.
		/// </summary>
		public class NodeInfo
		{
		    internal qqOh convexHull;

		    public double UpperAngle;

		    public double LowerAngle;

		    public double AdditionalAngle;

		    public double Distance;

		    /// <summary>
		    /// For an interleaved parent CalcChildArrangement stores here the largest extent among
		    /// its even-position children, which ArrangeSubtree adds to the Distance of the
		    /// odd-position children; for other nodes it comes from InitConvexHull or
		    /// CalcConvexHull.
		    /// </summary>
		    internal double extent;

		    internal bool interleaved;

		    internal LabelBox labelBox;

		    internal EdgeLabelInfo edgeLabelInfo;

		    /// <summary>
		    /// Before the parent's ArrangeSubtree these give the node center inside its shifted
		    /// hull; afterwards its offset from the parent, which AssignCoordinates rotates once
		    /// more into the absolute direction.
		    /// </summary>
		    internal double offsetX;

		    internal double offsetY;

		    /// <summary>
		    /// The hull starts empty so AddNodeLabelHull and AddEdgeLabelHull can add label points
		    /// before CalcConvexHull builds the real hull.
		    /// </summary>
		    internal NodeInfo(double distance) {
		        labelBox = null;
                edgeLabelInfo = null;
                Distance = distance;
                convexHull = new qqOh();
		    }

		    [System.Runtime.CompilerServices.SpecialName]
		    public virtual double GetTotalAngle() {
		    	return UpperAngle + LowerAngle + AdditionalAngle;
		    }
		}

		/// <summary>
		/// Orders edges by the angle of their target around center, counting angles below
		/// referenceAngle one full turn later so the order starts at the reference direction; a
		/// larger adjusted angle compares as smaller. With reference π, a target at π/2 becomes
		/// 5π/2 and one at −π/2 becomes 3π/2, so the π/2 target comes first; equal angles compare
		/// as 0.
		/// </summary>
		private sealed class AngleComparer : System.Collections.Generic.IComparer<object>
		{
		    private readonly LqyC graph;

		    private readonly fhpl center;

		    private readonly double referenceAngle;

		    public AngleComparer(LqyC graph, fhpl center, double referenceAngle) {
		    	this.graph = graph;
		    	this.center = center;
		    	this.referenceAngle = referenceAngle;
		    }

		    public int Compare(object x, object y) {
		    	fhpl first = graph.JjK9(((zaldaNia.Algorithms.Edge)x).Target);
                fhpl second = graph.JjK9(((zaldaNia.Algorithms.Edge)y).Target);
                double firstAngle = BalloonLayout.GetAngle(center, first);
                if (firstAngle < referenceAngle) {
                    firstAngle += 2 * System.Math.PI;
                }
                double secondAngle = BalloonLayout.GetAngle(center, second);
                if (secondAngle < referenceAngle) {
                    secondAngle += 2 * System.Math.PI;
                }
                if (firstAngle > secondAngle) {
                    return -1;
                }
                if (firstAngle < secondAngle) {
                    return 1;
                }
                return 0;
		    }
		}

		/// <summary>
		/// Positions and oriented boxes for the labels of one node's incoming edge, indexed like
		/// the array tj2G returns; positions use a frame where X runs along the edge from the node
		/// and Y is sideways, and the extra angles widen the node's wedge in CalcAngleSum.
		/// </summary>
		internal class EdgeLabelInfo
		{
		    internal fhpl[] positions;
		    internal nhmK[] labels;
		    internal zaldaNia.Algorithms.Edge edge;
		    internal double extraUpperAngle;
		    internal double extraLowerAngle;
		    internal EdgeLabelInfo(int count, zaldaNia.Algorithms.Edge edge) {
		        positions = new fhpl[count];
                labels = new nhmK[count];
                this.edge = edge;
		    }

		    /// <summary>
		    /// Out-of-range indices are ignored without error.
		    /// </summary>
		    internal virtual void SetPosition(int index, fhpl position) {
		        if (index >= 0 && index < positions.Length) {
                    positions[index] = position;
                }
		    }

		    internal virtual void SetLabel(int index, nhmK label) {
		        if (index >= 0 && index < labels.Length) {
                    labels[index] = label;
                }
		    }

		    internal virtual fhpl GetPosition(int index) {
		        return positions[index];
		    }
		}

		/// <summary>
		/// Summary of a node's stacked labels built in AddNodeLabelHull: the largest Aj2A as width,
		/// the summed Vj2V plus spacing as height, the stack's center along the edge axis, and
		/// whether ray labeling applies; the fourth constructor argument is not stored.
		/// </summary>
		internal class LabelBox
		{
		    private double width;
		    private double height;
		    private double center;
		    private bool rotated;
		    internal LabelBox(double width, double height, double center, double unused, bool rotated) {
		        this.width = width;
                this.height = height;
                this.center = center;
                this.rotated = rotated;
		    }

		    internal virtual double GetCenter() {
		        return center;
		    }

		    internal virtual double GetWidth() {
		        return width;
		    }

		    internal virtual double GetHeight() {
		        return height;
		    }

		    internal virtual bool IsRotated() {
		        return rotated;
		    }
		}

		public BalloonLayout()
		{
		    mqZr stage = djig;
		    if (stage is xlQW)
		    {
		        ((xlQW) stage).eYFA(false);
		        ((xlQW) stage).HYUQ(true);
		    }
		}

		/// <summary>
		/// When set, SortChildNodes orders every node's out-edges with it unless from-sketch mode
		/// is on, ahead of grouping, interleaving and the ordering policy.
		/// </summary>
		[CanBeNull]
        public virtual System.Collections.Generic.IComparer<object> OutEdgeComparer
        {
			get
			{
				return outEdgeComparer;
			}
			set
			{
				outEdgeComparer = value;
			}
		}

		/// <summary>
		/// Runs before the try block of Yji9; provider.Get is asked twice, once to test the type
		/// and once to take the value.
		/// </summary>
		private void PrepareOutEdgeComparer(LqyC A_0)
		{
			IDataProvider provider = A_0.ijb7(OutEdgeComparerDpKey);
			if (provider != null && A_0.aApH != null && provider.Get(A_0.aApH) is System.Collections.Generic.IComparer<object>)
			{
				previousComparer = outEdgeComparer;
				outEdgeComparer = (System.Collections.Generic.IComparer<object>) provider.Get(A_0.aApH);
				comparerReplaced = true;
			}
		}

		/// <summary>
		/// Called from the finally block of Yji9 so a comparer supplied by the graph does not
		/// outlive the run.
		/// </summary>
		private void RestoreOutEdgeComparer()
		{
			if (comparerReplaced)
			{
				outEdgeComparer = previousComparer;
				comparerReplaced = false;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual mlum GetChildOrderingPolicy()
		{
			return (mlum) childOrderingPolicy;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetChildOrderingPolicy(mlum g)
		{
			// Checked through the sbyte value; only 0 and 1 are stored, anything else throws and
			// keeps the old value.
			switch ((sbyte) g)
			{
				case 0: case 1:
					childOrderingPolicy = (sbyte) g;
					break;

				default:
					throw new System.ArgumentException("Invalid child ordering policy: " + ((sbyte) g));
			}
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual int GetMinimumNodeDistance()
		{
			return minimumNodeDistance;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetMinimumNodeDistance(int g)
		{
			// Zero is allowed; half this distance is added to every node radius in GetNodeRadius,
			// and it bounds the root's Distance from below.
			if (g < 0)
				throw new System.ArgumentException("Negative minimum node distance: " + g);
			minimumNodeDistance = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual bool GetFromSketchMode()
		{
			return fromSketchMode;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetFromSketchMode(bool g)
		{
			fromSketchMode = g;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual bluU GetRootNodePolicy()
		{
			return (bluU) rootNodePolicy;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetRootNodePolicy(bluU g)
		{
			switch ((sbyte) g)
			{
				case 0: case 1: case 2: case 3:
					rootNodePolicy = (sbyte) g;
					break;

				default:
					throw new System.ArgumentException("Invalid root node policy: " + ((sbyte) g));
			}
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual int GetPreferredChildWedge()
		{
			return gqw7.a(childWedge);
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetPreferredChildWedge(int g)
		{
			// GetWedgeAngle may still lower the stored value to 180 for nodes with exactly two
			// outgoing edges.
			if (g < 1 || g > 359)
				throw new System.ArgumentException("Child wedge angle must lie within 1 and 359 (given is " + g + ").");
			childWedge = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual int GetPreferredRootWedge()
		{
			return gqw7.a(rootWedge);
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetPreferredRootWedge(int g)
		{
			// Accepts 360, the full circle used by default.
			if (g < 1 || g > 360)
				throw new System.ArgumentException("Root wedge angle must lie within 1 and 359 (given is " + g + ").");
			rootWedge = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual bool GetAllowOverlaps()
		{
			return allowOverlaps;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetAllowOverlaps(bool g)
		{
			allowOverlaps = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual double GetCompactnessFactor()
		{
			return compactnessFactor;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetCompactnessFactor(double g)
		{
			// A smaller factor narrows the tolerance, so the bisection in CalcChildArrangement
			// gets closer to filling the wedge within its limit of 32 steps.
			if (g < 0.05 || g > 1.0)
				throw new System.ArgumentException("Invalid compactness factor: " + g + ". Must be within [0.05, 1.0].");
			compactnessFactor = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual int GetMinimumEdgeLength()
		{
			return gqw7.a(minimumEdgeLength);
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetMinimumEdgeLength(int g)
		{
			// Each non-root node starts with Distance equal to this length plus its parent's
			// radius; the root uses the larger of this length and the minimum node distance.
			if (g < 0)
				throw new System.ArgumentException("Invalid minimum edge length: " + g);
			minimumEdgeLength = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual bool GetConsiderNodeLabels()
		{
			return considerNodeLabels;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetConsiderNodeLabels(bool g)
		{
			considerNodeLabels = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual cluR GetInterleavedMode()
		{
			return (cluR) interleavedMode;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetInterleavedMode(cluR g)
		{
			switch ((sbyte) g)
			{
				case 0: case 1: case 2:
					interleavedMode = (sbyte) g;
					break;

				default:
					throw new System.ArgumentException("Invalid mode for interleaved child arrangement: " + ((sbyte) g));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual YluY GetChildAlignmentPolicy()
		{
			return (YluY) childAlignmentPolicy;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetChildAlignmentPolicy(YluY g)
		{
			switch ((sbyte) g)
			{
				case 0: case 1: case 2: case 3:
					childAlignmentPolicy = (sbyte) g;
					break;

				default:
					throw new System.ArgumentException("Invalid child alignment policy: " + ((sbyte) g));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual bool GetIntegratedNodeLabeling()
		{
			return integratedNodeLabeling;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetIntegratedNodeLabeling(bool g)
		{
			integratedNodeLabeling = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual bool GetIntegratedEdgeLabeling()
		{
			return integratedEdgeLabeling;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetIntegratedEdgeLabeling(bool g)
		{
			integratedEdgeLabeling = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
	    public virtual NodeLabelingPolicy GetNodeLabelingPolicy()
		{
			return (NodeLabelingPolicy) nodeLabelingPolicy;
		}

	    [System.Runtime.CompilerServices.SpecialName]
	    public virtual void SetNodeLabelingPolicy(NodeLabelingPolicy g)
		{
			switch ((sbyte) g)
			{
				case 0: case 1: case 2:
					nodeLabelingPolicy = (sbyte) g;
					break;

				default:
					throw new System.ArgumentException("Invalid node labeling policy: " + ((sbyte) g));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetNodeLabelSpacing()
		{
			return nodeLabelSpacing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetNodeLabelSpacing(double g)
		{
			if (g >= 0)
				nodeLabelSpacing = g;
			else
				throw new System.ArgumentException("Node label spacing may not be negative");
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetEdgeLabelSpacing()
		{
			return edgeLabelSpacing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetEdgeLabelSpacing(double g)
		{
			if (g >= 0)
				edgeLabelSpacing = g;
			else
				throw new System.ArgumentException("Edge label spacing may not be negative");
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool GetChainStraighteningMode()
		{
			return chainStraighteningMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetChainStraighteningMode(bool g)
		{
			chainStraighteningMode = g;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void RjiQ(bool g)
		{
			base.RjiQ(g);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void sjiy(bool g)
		{
			base.sjiy(g);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void hjir(bool g)
		{
			base.hjir(g);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void VjMA(bool g)
		{
			base.VjMA(g);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override void QjiD(bool g)
		{
			base.QjiD(g);
		}

		public override void Yji9([NotNull] LqyC graph)
		{
			// The check comes before any field is set, so throwing here needs none of the cleanup
			// in the finally block.
			if (!ahuU.vhuB(graph))
			{
				throw new InvalidInputException("Graph is not a tree");
			}
			PrepareOutEdgeComparer(graph);
			layoutGraph = graph;
			abortHandler = khli.shl7(graph);
			// Map of accumulated subtree weights read by WeightComparer; it is passed to Djb6 in
			// the finally block.
			nodeWeights = graph.IjbT();
			// Declared before the try so the finally block can flip edges back even when the
			// layout fails partway.
			Phhn reversedToRoot = null;
			try
			{
            // Nodes are enlarged before anything measures them, so radii, hulls and weights all
            // see the label-covering sizes; RestoreNodeSizes later puts the original sizes back
            // around the same centers.
            if (NeedsNodeSizeAdjustment(graph))
            {
                EnlargeNodesForLabels(graph);
            }
            rAp6 root = DetermineRoot();
            // Edges in this list are flipped back at the end; until then the code below treats the
            // source of each node's incoming edge as its parent.
            reversedToRoot = ahuU.ghuN(graph, root);
            // The reversal is recorded per edge so AddEdgeLabelHull can swap the side of labels
            // whose edge now runs against its input direction.
            if (integratedEdgeLabeling)
            {
                reversedEdges = graph.Cjb0();
                IDataProvider edgeMap = graph.ijb7(ReversedEdgesDpKey);
                IDataAcceptor reversedEdgeMap = null;
                if (edgeMap is IDataAcceptor)
                {
                    reversedEdgeMap = (IDataAcceptor) edgeMap;
                }
                fqJR ec = reversedToRoot.thhs();
                while (ec.vj5N())
                {
                    zaldaNia.Algorithms.Edge ed = ec.SjnK;
                    reversedEdges.SetBool(ed, true);
                    if (reversedEdgeMap != null)
                    {
                        reversedEdgeMap.SetBool(ed, true);
                    }
                    ec.fj57();
                }
            }

            Cqsf hull = hA0t.a(root);
            AccumulateSubtreeWeights(hull, nodeWeights);
            VlAI.blAz(graph, true);
            nodeInfos = new NodeInfo[graph.yAmf()];
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 n = nodes.qjnJ;
                // Example: with minimum edge length 40 and minimum node distance 10 the root gets
                // 40; a child whose parent has a radius of 30 starts at 70.
                if (n == root)
                {
                    SetInfo(n, new NodeInfo(System.Math.Max(minimumEdgeLength, (double) minimumNodeDistance)));
                }
                else
                {
                    SetInfo(n, new NodeInfo(minimumEdgeLength + GetNodeRadius(n.cAp2().qjnJ)));
                }
                nodes.fj57();
            }

            // Order matters: interleaving flags feed sorting and angle sums, grouping must exist
            // before SortChildNodes checks it, and hulls must be finished before coordinates are
            // assigned.
            MarkInterleavedNodes();
            InitGrouping(root);
            CalcConvexHulls(hull);
            AssignCoordinates(root);
            // Sizes are restored before labels are placed, so label positions are computed against
            // the nodes' original sizes.
            if (NeedsNodeSizeAdjustment(graph))
            {
                RestoreNodeSizes(graph);
            }

            // Runs while edges still point away from the root, because PlaceNodeLabels and
            // PlaceEdgeLabels take each CApn source as the parent.
            gqJh labelNodes = graph.Vjbm();
            while (labelNodes.vj5N())
            {
                rAp6 n = labelNodes.qjnJ;
                PlaceNodeLabels(n);
                PlaceEdgeLabels(n);
                labelNodes.fj57();
            }

            // Flipping back before ApplyEdgeLabelPositions lets the final label parameters use
            // each edge's input source and target.
            while (!reversedToRoot.kqOp())
            {
                graph.ReverseEdge(reversedToRoot.Ohh8());
            }

            groupingSupport = null;
		    if (integratedEdgeLabeling)
		    {
		        ApplyEdgeLabelPositions(graph);
		    }
			}
			finally
			{
			// Every cleanup step is guarded: RestoreNodeSizes does nothing once originalNodeSizes
			// is null, the reverse loop stops on an empty or missing list, and reversedEdges is
			// handed to Fjbv at most once.
			RestoreNodeSizes(graph);
			while (reversedToRoot != null && !reversedToRoot.kqOp())
			{
				graph.ReverseEdge(reversedToRoot.Ohh8());
			}
			if (reversedEdges != null)
			{
				graph.Fjbv(reversedEdges);
				reversedEdges = null;
			}
		    graph.Djb6(nodeWeights);
	        RestoreOutEdgeComparer();
			}
		}

		/// <summary>
		/// Enlargement is needed whenever labels are considered or integrated, or when Wlql.nlqh
		/// reports so for the graph.
		/// </summary>
		private bool NeedsNodeSizeAdjustment(LqyC A_0)
		{
		    return considerNodeLabels || integratedNodeLabeling || Wlql.nlqh(A_0);
		}

		/// <summary>
		/// Resizes the node to a box centered on its current center that still covers A_1, then
		/// puts the center back. Example: center X 50 and A_1 spanning X 20 to 60 give max(30, 10)
		/// = 30 on the wider side, so the new width is 60.
		/// </summary>
		private static void EnlargeNode(rAp6 A_0, vAxE A_1, LqyC A_2)
		{
			fhpl pos = A_2.JjK9(A_0);
			double x = pos.X, y = pos.Y;
			double w = A_1.X;
			double h = A_1.Y;
			double l = System.Math.Ceiling(RoundToThousandths(System.Math.Max(x - w, w + A_1.Width - x)));
			double u = System.Math.Ceiling(RoundToThousandths(System.Math.Max(y - h, h + A_1.Height - y)));
			A_2.Mjem(A_0, 2 * l, 2 * u);
			A_2.djKu(A_0, pos);
		}

		private static double RoundToThousandths(double A_0)
		{
			return gqw7.d(A_0 * 1000) / 1000;
		}

		/// <summary>
		/// Converts the oriented boxes left in EdgeLabelInfo.labels by PlaceEdgeLabels into label
		/// parameters through GjEb; index i must match the label order tj2G returned when
		/// AddEdgeLabelHull ran.
		/// </summary>
		private void ApplyEdgeLabelPositions(LqyC A_0)
		{
			gqJh nodes = A_0.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				EdgeLabelInfo info = GetInfo(node).edgeLabelInfo;

		        if (info == null)
		        {
		            nodes.fj57();
		            continue;
		        }

				zaldaNia.Algorithms.Edge edge = info.edge;

				PAYe[] labels = A_0.tj2G(edge);

				for (int i = 0; i < labels.Length; i++)
				{
					nhmK box = info.labels[i];

					labels[i].djeQ = labels[i].hjez.GjEb(box, A_0.Pj2h(edge), A_0.yj2l(edge.Source), A_0.yj2l(edge.Target));
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// Saves every node's size, then grows the box from Wlql.hlqG. Under integrated labeling
		/// only ray-labeled nodes grow, by a strip centered on the node with the largest Aj2A as
		/// width and the summed Vj2V plus spacing as height: Vj2V of 30 and 20, spacing 4 and
		/// largest Aj2A 12 give a 12 by 54 strip. Otherwise, when labels are considered, the box
		/// grows to cover each label's current box.
		/// </summary>
		private void EnlargeNodesForLabels(LqyC A_0)
		{
			originalNodeSizes = A_0.IjbT();
			gqJh nodes = A_0.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				originalNodeSizes.Set(node, A_0.Hja9(node));
				vAxE box = Wlql.hlqG(A_0, node);
				gAYd[] nodeLabels = A_0.Ej2R(node);
				if (GetIntegratedNodeLabeling())
				{
					if (UseRayLabeling(node))
					{
						double totalWidth = 0, maxHeight = 0;
						for (int i = 0; i < nodeLabels.Length; i++)
						{
							nhmK label = nodeLabels[i].CjeS;
							totalWidth += label.Vj2V;
							if (i > 0)
							{
								totalWidth += nodeLabelSpacing;
							}
							maxHeight = System.Math.Max(maxHeight, label.Aj2A);
						}
						vAxE vertical = new vAxE(box.X + box.Width / 2 - maxHeight / 2, box.Y + box.Height / 2 - totalWidth / 2, maxHeight, totalWidth);
						box = Union(box, vertical);
					}
				}
				else if (GetConsiderNodeLabels())
				{
					for (int i = 0; i < nodeLabels.Length; i++)
					{
						vAxE b = nodeLabels[i].hjez.HjEM(nodeLabels[i].CjeS.lj5o, A_0.yj2l(node), nodeLabels[i].djeQ).Oje4;
						box = Union(box, b);
					}
				}

                EnlargeNode(node, box, A_0);
				nodes.fj57();
			}
		}

		private void RestoreNodeSizes(LqyC A_0)
		{
			if (originalNodeSizes != null)
			{
				gqJh nodes = A_0.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					fhpl c = A_0.JjK9(node);
					object oldBox = originalNodeSizes.Get(node);
					if (oldBox != null)
					{
						A_0.Mjem(node, (Bhm5) oldBox);
						A_0.djKu(node, c);
					}
					nodes.fj57();
				}
				A_0.Djb6(originalNodeSizes);
				originalNodeSizes = null;
			}
		}

		/// <summary>
		/// A null box on either side returns the other; otherwise the smallest box containing both.
		/// </summary>
		private static vAxE Union(vAxE A_0, vAxE A_1)
		{
			if (A_0 == null)
			{
				return A_1;
			}
			else
			{
				if (A_1 == null)
					return A_0;
				double l = System.Math.Min(A_0.X, A_1.X);
				double r = System.Math.Max(A_0.X + A_0.Width, A_1.X + A_1.Width);
				double t = System.Math.Min(A_0.Y, A_1.Y);
				double b = System.Math.Max(A_0.Y + A_0.Height, A_1.Y + A_1.Height);
				return new vAxE(l, t, r - l, b - t);
			}
		}

		/// <summary>
		/// Adds each node's Aj2A times Vj2V from yj2l to its weight, then passes the running total
		/// to the source of its incoming edge. This is only correct when the traversal reaches all
		/// children before their parent: a leaf giving 200 and a parent giving 100 leave the parent
		/// at 300.
		/// </summary>
		private void AccumulateSubtreeWeights(Cqsf A_0, NqCc A_1)
		{
			gqJh nodes = A_0.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				eAYX nlabel = layoutGraph.yj2l(node);
				double tmp = nlabel.Aj2A * nlabel.Vj2V;
				A_1.SetDouble(node, A_1.GetDouble(node) + tmp);
                if (node.YAp5() > 0) {
                    A_1.SetDouble(node.CApn.Source, A_1.GetDouble(node.CApn.Source) + A_1.GetDouble(node));
                }
				nodes.fj57();
			}
		}

		[CanBeNull]
		protected internal virtual NodeInfo GetInfo([NotNull] rAp6 node)
		{
			return nodeInfos[node.mApJ()];
		}

		/// <summary>
		/// Policy 1 uses ahuU.Khub, 2 uses ahuU.whuM and 3 the node found through
		/// SelectedRootDpKey; any other value, and policy 3 when nothing is found, falls back to
		/// ahuU.vhui.
		/// </summary>
		[NotNull]
		protected virtual rAp6 DetermineRoot()
		{
			switch (rootNodePolicy)
			{
				case 1:
					return ahuU.Khub(layoutGraph);
				case 2:
					return ahuU.whuM(layoutGraph, null);
				case 3:
                    rAp6 res = hA0t.a((zaldaNia.Algorithms.Graph) layoutGraph, (object) SelectedRootDpKey);
                    if (res != null)
                    {
                        return res;
                    }
                    break;
			}
			return ahuU.vhui(layoutGraph);
		}

		protected virtual void CalcChildArrangement([NotNull] rAp6 root)
		{
			double wAngle = GetWedgeAngle(root);
			double r = 0.0;
			bool interleaved = IsInterleaved(root);

			if (!interleaved)
			{
				// Angles are filled before sorting because WeightComparer and SizeComparer compare
				// the children's total angles.
				CalcAngleSum(root, 1);
				SortChildNodes(root);
			}
			else
			{
				// ExtentComparer needs no angles, and the interleaved angle sum depends on
				// neighbor order, so sorting comes first here.
				SortChildNodes(root);
                fqJR ec = root.BApE(null);
                while (ec.vj5N())
				{
					rAp6 child = ec.SjnK.Target;
					r += CalcUpperAngle(child, 1.0);
					r += CalcLowerAngle(child, 1.0);
					ec.fj57();
				}

				// Interleaving is kept only when the children side by side would overflow the
				// wedge; the parent's extent then becomes the largest extent among the
				// even-position children, the ring the odd-position children are later pushed
				// beyond.
				if (r > wAngle)
				{
					// Starting at double.Epsilon keeps the stored extent positive even if every
					// child's extent is zero.
					double maxExtent = double.Epsilon;
					bool even = true;
					fqJR childEdges = root.BApE(null);
					while (childEdges.vj5N())
					{
						if (even)
						{
							rAp6 child = childEdges.SjnK.Target;
							maxExtent = System.Math.Max(maxExtent, GetInfo(child).extent);
						}
						childEdges.fj57();
						even = !even;
					}
					GetInfo(root).extent = maxExtent;
				}
				else
				{
					// Children that fit side by side are laid out as a plain fan, so the flag is
					// cleared for this node.
					GetInfo(root).interleaved = false;
					interleaved = false;
				}
			}

			// Recomputed after sorting and the interleave decision, since CalcInterleavedAngleSum
			// depends on neighbor order.
			r = CalcAngleSum(root, 1.0);
			// The sum is too wide, so all child distances get scaled. FindScaleFactor returns the
			// first power of two that fits, so d1 = d2/2 does not fit and d2 does; the bisection
			// keeps that pair and stops once a fitting sum lies within eps of the wedge or after
			// 32 steps.
			if (r > wAngle)
			{
				bool fits = false;
				double d2 = FindScaleFactor(root, wAngle, r);
				double d1 = d2 / 2;
				double eps = GetCompactnessFactor() * (wAngle * 0.3);
				int i = 0;
				while (i < 32 && (!fits || System.Math.Abs(r - wAngle) > eps))
				{
					double d = (d1 + d2) / 2;
					r = CalcAngleSum(root, d);
					if (r <= wAngle)
					{
						d2 = d;
						fits = true;
					}
					else
					{
						d1 = d;
						fits = false;
					}
					i++;
				}
				// Recomputing at d2 leaves every child's angles at the factor actually applied,
				// since each CalcAngleSum call overwrote them with the last tried factor.
				r = CalcAngleSum(root, d2);
				ScaleChildDistances(root, d2);
			}

			bool first = true;
			// Leftover wedge is split evenly over both sides of the children: wedge 340, sum 240
			// and 4 children give 12.5 per side. With interleaving only every other child,
			// starting with the first, receives the share.
			double share = (wAngle - r) / (2 * root.XApW());
			gqJh children = root.LApb();
			while (children.vj5N())
			{
				if (!interleaved || first)
				{
					NodeInfo info = GetInfo(children.qjnJ);
					info.UpperAngle = info.UpperAngle + share;
					info.LowerAngle = info.LowerAngle + share;
				}
				first = !first;
				children.fj57();
			}
		}

		/// <summary>
		/// Doubles the factor from 1 until the angle sum fits the wedge: sums of 500 at 1, 380 at 2
		/// and 300 at 4 with a 340 wedge return 4. It is called only when the sum at factor 1
		/// overflows, so the result is at least 2, and each call rewrites the children's angles.
		/// </summary>
		private double FindScaleFactor(rAp6 A_0, double A_1, double A_2)
		{
			double d1 = 1.0;
			double d2 = A_2;
			while (d2 > A_1)
			{
				d1 *= 2.0;

				d2 = CalcAngleSum(A_0, d1);
			}
			return d1;
		}

		private void ScaleChildDistances(rAp6 A_0, double A_1)
		{
			gqJh children = A_0.LApb();
			while (children.vj5N())
			{
				rAp6 child = children.qjnJ;
				GetInfo(child).Distance *= A_1;
				children.fj57();
			}
		}

		/// <summary>
		/// The first matching rule wins: sketch order, then the explicit comparer, then grouping,
		/// then interleaved order, then the ordering policy.
		/// </summary>
		protected virtual void SortChildNodes([NotNull] rAp6 root)
		{
			if (fromSketchMode)
			{
				SortByAngle(root);
			}
			else if (outEdgeComparer != null)
			{
				root.RApk(outEdgeComparer);
			}
			else if (groupingSupport != null)
			{
				SortByGroups(root);
			}
			else if (IsInterleaved(root))
			{
				SortInterleaved(root);
			}
			else if (childOrderingPolicy == 0)
			{
				SortSymmetric(root);
			}
			else
			{
				SortAlternating(root);
			}
		}

		/// <summary>
		/// Atan2 of the coordinate differences, so the result is in radians between −π and π,
		/// measured from A_0 toward A_1.
		/// </summary>
		internal static double GetAngle(fhpl A_0, fhpl A_1)
		{
			double dx = A_1.rhp3 - A_0.rhp3;
			return System.Math.Atan2(A_1.LhpO - A_0.LhpO, dx);
		}

		/// <summary>
		/// Keeps the sketch's circular order: children are compared by their angle around g,
		/// starting from the direction to g's parent, or from π when g has no incoming edge.
		/// </summary>
		private void SortByAngle(rAp6 g)
		{
            LqyC graph = (LqyC) g.Graph;
            fhpl parentPos = graph.JjK9(g);
            fhpl grandParentPos = null;
            if (g.YAp5() > 0) {
                grandParentPos = graph.JjK9(g.CApn.Source);
            }
            double pAngle;
            if (grandParentPos != null) {
                pAngle = GetAngle(parentPos, grandParentPos);
            } else {
                pAngle = System.Math.PI;
            }
            System.Collections.Generic.IComparer<object> comparer = new BalloonLayout.AngleComparer(graph, parentPos, pAngle);
            g.RApk(comparer);
		}

		/// <summary>
		/// Groups are runs of consecutive edges, after Mqfm.a with groupingSupport as comparer,
		/// whose targets map to the same group object by reference; run lengths go into list, so
		/// groups A, A, B, C, C, C give 2, 1, 3. Every edge goes through xjbP first and is then
		/// passed to Ajbj group by group in the sequence the placement methods choose.
		/// </summary>
		private void SortByGroups(rAp6 g)
		{
			bool isInterleaved = IsInterleaved(g);
			if (isInterleaved)
			{
				groupingSupport.a((System.Collections.Generic.IComparer<object>) new ExtentComparer(this));
			}

			zaldaNia.Algorithms.Edge[] edges = GetOutEdges(g);
			Mqfm.a(edges, (System.Collections.Generic.IComparer<object>) groupingSupport);

			qqOh list = new qqOh();
			object lastGroup = null;
            // Seeding lastGroup with the first target's group keeps the first edge from closing an
            // empty run.
            if (edges.Length > 0)
            {
                lastGroup = groupingSupport.a(edges[0].Target);
            }
			int count = 0;

			for (int i = 0; i < edges.Length; i++)
			{
                object group = groupingSupport.a(edges[i].Target);
                if (group != lastGroup)
				{
                    list.Add(count);
                    count = 1;
					lastGroup = group;
				}
				else
				{
					count++;
				}
				layoutGraph.xjbP(edges[i]);
			}
            // The final run is added after the loop; with no edges this adds a single 0, for which
            // both placement methods do nothing.
            list.Add(count);

            int start = 0;
            // Each placement returns the flag for the next group, and both return the opposite of
            // the flag they received, so groups alternate between two patterns.
            bool pending = true;
            while (!list.kqOp())
			{
				int size = gqw7.b((System.IConvertible) list.WqO9());
				int end = start + size;
				if (!isInterleaved)
				{
					pending = PlaceGroupCentered(edges, start, size, pending);
				}
				else
				{
					pending = PlaceGroupAlternating(edges, start, size, pending);
				}
				start = end;
			}
		}

		private static zaldaNia.Algorithms.Edge[] GetOutEdges(rAp6 g)
		{
            zaldaNia.Algorithms.Edge[] edges = new zaldaNia.Algorithms.Edge[g.XApW()];
		    int i = 0;
		    fqJR ec = g.BApE(null);
		    while (ec.vj5N())
			{
				edges[i] = ec.SjnK;
				ec.fj57();
				i++;
			}

            return edges;
		}

		/// <summary>
		/// Passes one group's edges to Ajbj in an order chosen by the pending flag A_3 and the
		/// parity of the start index A_1. Traces: start 0, size 5, pending gives indices 2, 4, 1,
		/// 3, 0; start 1, size 4, pending gives 4, 2, 3, 1; start 0, size 5, not pending gives 0,
		/// 3, 1, 4, 2; start 1, size 3, not pending gives 2, 1, 3.
		/// </summary>
		private bool PlaceGroupAlternating(zaldaNia.Algorithms.Edge[] A_0, int A_1, int A_2, bool A_3)
		{
			int childCount = A_1 + A_2;

			bool isPartEven = (A_1 % 2) == 0;

			int roothub = childCount - 1 - A_2 / 2;

			bool rearrangePending = false;

			if (A_3 && isPartEven)
			{
				for (int i = roothub, j = childCount - 1; i >= A_1; i--, j--)
				{
					layoutGraph.Ajbj(A_0[i]);
					if (j > roothub)
					{
						layoutGraph.Ajbj(A_0[j]);
					}
				}
			}
			else if (A_3)
			{
				roothub = A_1 + A_2 / 2 - 1;
				for (int i = childCount - 1, j = roothub; i > roothub; i--, j--)
				{
					layoutGraph.Ajbj(A_0[i]);
					if (j >= A_1)
					{
						layoutGraph.Ajbj(A_0[j]);
					}
				}
			}
			else if (isPartEven)
			{
				roothub = A_1 + A_2 / 2;
				for (int i = A_1, k = roothub + (A_2 % 2 != 0 ? 1 : 0); i < roothub; i++, k++)
				{
					layoutGraph.Ajbj(A_0[i]);
					layoutGraph.Ajbj(A_0[k]);
				}
				if (A_2 % 2 != 0)
				{
					layoutGraph.Ajbj(A_0[roothub]);
				}
				rearrangePending = true;
			}
			else
			{
				roothub = A_1 + A_2 / 2;
				for (int j = 0; j < (A_2 + 1) / 2; j++)
				{
					int back = roothub + j;
					int front = A_1 + j;
					layoutGraph.Ajbj(A_0[back]);
					if (front < roothub)
					{
						layoutGraph.Ajbj(A_0[front]);
					}
				}
				rearrangePending = true;
			}
			return rearrangePending;
		}

		/// <summary>
		/// Pending groups are emitted from both ends inward (start 0, size 5: 0, 4, 1, 3, 2) and
		/// return false; other groups from the middle outward, alternating below and above (start
		/// 0, size 5: 2, 1, 3, 0, 4) and return true.
		/// </summary>
		private bool PlaceGroupCentered(zaldaNia.Algorithms.Edge[] A_0, int A_1, int A_2, bool A_3)
		{
            int childCount = A_1 + A_2;
		    int j;
			if (A_3)
			{
                for (int i = 0; i < A_2; i++)
                {
                    int upindex = A_1 + i;
                    j = childCount - 1 - i;

                    if (j < upindex)
                        break;

                    layoutGraph.Ajbj(A_0[upindex]);
                    if (j == upindex)
                        break;
                    layoutGraph.Ajbj(A_0[j]);
                }
				return false;
			}

		    int middle = A_1 + (childCount - A_1) / 2;
		    for (int i = 0; i < A_2; i++) {
		        int test = middle + (((i % 2) == 0) ? i / 2 : -(i / 2 + 1));
		        if (test < childCount) {
		            layoutGraph.Ajbj(A_0[test]);
		        }
		    }
		    return true;
		}

		/// <summary>
		/// Edges in ExtentComparer order are emitted as index count, last, count − 1, last − 1 and
		/// so on, so the first half lands on the even positions in reverse and the rest on the odd
		/// positions. Five edges give 2, 4, 1, 3, 0; four give 1, 3, 0, 2. ArrangeSubtree later
		/// moves the odd positions out by the parent's extent.
		/// </summary>
		private void SortInterleaved(rAp6 g)
		{
            zaldaNia.Algorithms.Edge[] edges = GetOutEdges(g);
		    Mqfm.a(edges, new ExtentComparer(this));

		    for (int i = 0; i < edges.Length; i++) {
		        layoutGraph.xjbP(edges[i]);
		    }

		    int count = (edges.Length - 1) / 2;
		    int upindex = count;
		    int downindex = edges.Length - 1;
		    while (upindex >= 0) {
		        layoutGraph.Ajbj(edges[upindex]);
		        if (downindex > count) {
		            layoutGraph.Ajbj(edges[downindex]);
		        }
		        --upindex;
		        --downindex;
		    }
		}

		/// <summary>
		/// After WeightComparer order, edges are taken alternately from the front and the back:
		/// five edges give 0, 4, 1, 3, 2.
		/// </summary>
		private void SortSymmetric(rAp6 g)
		{
            zaldaNia.Algorithms.Edge[] edges = GetOutEdges(g);
		    Mqfm.a(edges, new WeightComparer(this));

		    for (int i = 0; i < edges.Length; i++) {
		        layoutGraph.xjbP(edges[i]);
		    }

		    int upindex = 0;
		    while (upindex < edges.Length) {
		        int downindex = edges.Length - 1 - upindex;
		        if (downindex < upindex) break;
		        layoutGraph.Ajbj(edges[upindex]);
		        if (downindex == upindex) break;
		        layoutGraph.Ajbj(edges[downindex]);
		        ++upindex;
		    }
		}

		/// <summary>
		/// After SizeComparer order, even indices go out ascending and then odd indices descending
		/// from the largest odd index: six edges give 0, 2, 4, 5, 3, 1 and five give 0, 2, 4, 3, 1.
		/// </summary>
		private void SortAlternating(rAp6 A_0)
		{
		    zaldaNia.Algorithms.Edge[] edges = GetOutEdges(A_0);
		    Mqfm.a(edges, new SizeComparer(this));

		    for (int i = 0; i < edges.Length; i++) {
		        layoutGraph.xjbP(edges[i]);
		    }

		    int upindex = 0;
		    while (upindex < edges.Length) {
		        layoutGraph.Ajbj(edges[upindex]);
		        upindex += 2;
		    }

		    int downindex = edges.Length - 1;
		    if ((downindex % 2) == 0) {
		        --downindex;
		    }

		    while (downindex > 0) {
		        layoutGraph.Ajbj(edges[downindex]);
		        downindex -= 2;
		    }
		}

		/// <summary>
		/// A node without incoming edge is the root and uses rootWedge; with exactly two outgoing
		/// edges the child wedge is capped at 180.
		/// </summary>
		protected virtual double GetWedgeAngle([NotNull] rAp6 root)
		{
			if (root.YAp5() == 0)
			{
				return rootWedge;
			}
			if (root.XApW() == 2)
			{
				return System.Math.Min(180, childWedge);
			}
			return childWedge;
		}

		protected virtual double CalcAngleSum([NotNull] rAp6 root, double g = 1.0)
		{
            if (IsInterleaved(root))
            {
                return CalcInterleavedAngleSum(root, g);
		    }

            double d = 0.0;
            fqJR ec = root.BApE(null);
            while (ec.vj5N())
            {
                rAp6 child = ec.SjnK.Target;
                NodeInfo info = GetInfo(child);
                info.UpperAngle = CalcUpperAngle(child, g);
                info.LowerAngle = CalcLowerAngle(child, g);
                // Chain straightening gives a lone child the larger angle on both sides, so once
                // the leftover share is added each side equals half the wedge.
                if (GetChainStraighteningMode() && root.XApW() == 1 && info.LowerAngle != info.UpperAngle) {
                    double max = System.Math.Max(info.LowerAngle, info.UpperAngle);
                    info.LowerAngle = max;
                    info.UpperAngle = max;
                }

                d += info.UpperAngle + info.LowerAngle;
                ec.fj57();
            }

            // Integrated labels on the node's own incoming edge add angle only when wedge plus
            // that extra exceeds 360: the GApt edge's target gains x1 on its lower side, the LApa
            // edge's target x2 on its upper side, and the sum grows by both.
            if (GetInfo(root).edgeLabelInfo != null)
            {
                double x1 = GetInfo(root).edgeLabelInfo.extraUpperAngle;
                double x2 = GetInfo(root).edgeLabelInfo.extraLowerAngle;
                double deltaOmega = x1 + x2;
                if (GetWedgeAngle(root) + deltaOmega > 360) {
                    // expand rim to place additional subtrees
                    GetInfo(root.GApt.Target).LowerAngle += x1;
                    GetInfo(root.LApa.Target).UpperAngle += x2;
                    d += deltaOmega;
                }
            }
            return d;
		}

		/// <summary>
		/// Only even-position children are counted in full. Each must also cover the lower angle of
		/// its previous neighbor and the upper angle of its next one, both measured with their
		/// distance lengthened by the parent's extent g, and any excess is split over both sides.
		/// Example: own 20 + 20 = 40, previous lower 15 and next upper 35 give 50, so each side
		/// gains 5.
		/// </summary>
		private double CalcInterleavedAngleSum(rAp6 A_0, double A_1)
		{
		    double d = 0.0;

            bool even = true;
            double g = GetInfo(A_0).extent;
            fqJR ec = A_0.BApE(null);
            while (ec.vj5N()) {
                if (even) {
                    zaldaNia.Algorithms.Edge e = ec.SjnK;
                    rAp6 child = e.Target;
                    NodeInfo info = GetInfo(child);
                    info.UpperAngle = CalcUpperAngle(child, A_1);
                    info.LowerAngle = CalcLowerAngle(child, A_1);

                    double delta = info.LowerAngle + info.UpperAngle;

                    zaldaNia.Algorithms.Edge previous = e.gAyd;
                    double previousArc = 0;
                    if (previous != null) {
                        previousArc = CalcLowerAngle(previous.Target, A_1, g);
                    }
                    double negArc = previousArc;
                    zaldaNia.Algorithms.Edge next = e.YAyo;
                    if (next != null) {
                        negArc = CalcUpperAngle(next.Target, A_1, g) + previousArc;
                    }
                    if (negArc > delta) {
                        double sup = (negArc - delta) / 2;
                        info.LowerAngle += sup;
                        info.UpperAngle += sup;
                    }

                    d += info.UpperAngle + info.LowerAngle;
                }

                ec.fj57();
                even = !even;
            }

            if (A_0.XApW() % 2 == 0) {
                d += CalcUpperAngle(A_0.LApa.Target, A_1, g);
            }

            if (GetInfo(A_0).edgeLabelInfo != null)
            {
                double x1 = GetInfo(A_0).edgeLabelInfo.extraUpperAngle;
                double x2 = GetInfo(A_0).edgeLabelInfo.extraLowerAngle;
                double deltaOmega = x1 + x2;
                if (GetWedgeAngle(A_0) + deltaOmega > 360) {
                    // expand rim to place additional subtrees
                    GetInfo(A_0.GApt.Target).LowerAngle += x1;
                    GetInfo(A_0.LApa.Target).UpperAngle += x2;
                    d += deltaOmega;
                }
            }

		    return d;
		}

		/// <summary>
		/// Null, as CalcConvexHull passes for a node without parent, counts as not interleaved.
		/// </summary>
		private bool IsInterleaved(rAp6 g)
		{
			if (g == null)
			{
				return false;
			}
			else
			{
                return GetInfo(g).interleaved;
			}
		}

		private double CalcUpperAngle(rAp6 A_0, double A_1)
		{
			return CalcUpperAngle(A_0, A_1, 0.0);
		}

		/// <summary>
		/// Finds the upper tangent from the parent's center to the child's hull. The center sits at
		/// X = −(Distance·A_1 + A_2), left of the hull whose near side is at X 0, and at the height
		/// offsetY of the child's center. Walking with wqOE, the loop stops at the first vertex p2
		/// where the line from the center to p2 is no steeper than the next hull edge, which is
		/// where it touches the hull; the arctangent of that slope goes through dh1Z and is
		/// negated.
		/// </summary>
		private double CalcUpperAngle(rAp6 A_0, double A_1, double A_2)
		{
			NodeInfo info = GetInfo(A_0);
			double centerY = info.offsetY;
			double centerX = -(info.Distance * A_1 + A_2);
			qqOh lst = info.convexHull;
			double slope = 0;
		    double tangent = slope + 1;

			HhGx cursor = lst.kqOD;
			fhpl p1 = (fhpl) cursor.AhGX;
			while (tangent > slope)
			{
				fhpl p2 = p1;
				cursor = lst.wqOE(cursor);
				p1 = (fhpl) cursor.AhGX;
				slope = (p1.Y - p2.Y) / (p1.X - p2.X);
				tangent = (p2.Y - centerY) / (p2.X - centerX);
			}

			return -ih1s.dh1Z(System.Math.Atan(tangent));
		}

		private double CalcLowerAngle(rAp6 A_0, double A_1)
		{
			return CalcLowerAngle(A_0, A_1, 0.0);
		}

		/// <summary>
		/// Mirror of the upper case, walking with eqOB and stopping once the line to p2 is no
		/// shallower than the next edge. It first steps along ShGg past points sharing the first
		/// point's X, so the walk does not begin on points of equal X whose slope would be
		/// infinite.
		/// </summary>
		private double CalcLowerAngle(rAp6 A_0, double A_1, double A_2)
		{
			NodeInfo info = GetInfo(A_0);
			double centerY = info.offsetY;
			double centerX = -(info.Distance * A_1 + A_2);
			qqOh lst = info.convexHull;
			double slope = 0;
		    double tangent = slope - 1;

			HhGx cursor = lst.kqOD;
			fhpl p1 = (fhpl) cursor.AhGX;
			while (((fhpl) cursor.ShGg().AhGX).X == p1.X)
			{
				cursor = cursor.ShGg();
				p1 = (fhpl) cursor.AhGX;
			}

			while (tangent < slope)
			{
				fhpl p2 = p1;
				cursor = lst.eqOB(cursor);
				p1 = (fhpl) cursor.AhGX;
				slope = (p1.Y - p2.Y) / (p1.X - p2.X);
				tangent = (p2.Y - centerY) / (p2.X - centerX);
			}

			return ih1s.dh1Z(System.Math.Atan(tangent));
		}

		/// <summary>
		/// Mode 2 without a provider marks nodes whose out-edge count reaches gqw7.a applied to
		/// wedge / 360 · 12; for a root with a 360 wedge the argument is 12, for other nodes with a
		/// 340 wedge about 11.33. Unmarked nodes keep the default false.
		/// </summary>
		private void MarkInterleavedNodes()
		{
			if (interleavedMode == 1)
			{
				gqJh nc = layoutGraph.Vjbm();
				while (nc.vj5N())
				{
					rAp6 n = nc.qjnJ;
					GetInfo(n).interleaved = n.XApW() > 1;
					nc.fj57();
				}
			}
			else if (interleavedMode == 2)
			{
                IDataProvider nodeMap = layoutGraph.ijb7(InterleavedNodesDpKey);
                if (nodeMap != null)
                {
                    gqJh nc = layoutGraph.Vjbm();
                    while (nc.vj5N())
					{
						rAp6 n = nc.qjnJ;
                        NodeInfo info = GetInfo(n);
                        bool interleaved;
                        if (n.XApW() > 1) {
	                        interleaved = nodeMap.GetBool(n);
                        } else {
                            interleaved = false;
                        }
                        info.interleaved = interleaved;
                        nc.fj57();
					}
                }
                else
                {
                    gqJh nc = layoutGraph.Vjbm();
                    while (nc.vj5N()) {
						rAp6 n = nc.qjnJ;
                        int upper = gqw7.a(GetWedgeAngle(n) / 360.0 * 12.0);
                        if (n.XApW() >= upper)
                        {
                            GetInfo(n).interleaved = true;
                        }
                        nc.fj57();
                    }
                }
			}
		}

		/// <summary>
		/// Grouping is active only when the graph provides ElHJ.QlHL; SortChildNodes then routes
		/// every node through SortByGroups unless sketch mode or an explicit comparer applies.
		/// </summary>
		private void InitGrouping(rAp6 g)
		{
			IDataProvider selectedProvider = layoutGraph.ijb7(ElHJ.QlHL);
			if (selectedProvider != null)
			{
				groupingSupport = new lA0P(layoutGraph, selectedProvider, new WeightComparer(this));
				groupingSupport.b(g);
				groupingSupport.a(true);
			}
		}

		internal virtual void SetInfo(rAp6 g, NodeInfo h)
		{
		    nodeInfos[g.mApJ()] = h;
		}

		/// <summary>
		/// Square of side 2R with corners at 0 and 2R, so the near side is at X 0 and the node
		/// center at (R, R). Example: rjam 30, Cjap 40 and minimum distance 10 give R 30, a 60
		/// square and offsets of 30.
		/// </summary>
		internal virtual void InitConvexHull(rAp6 nAP)
		{
			NodeInfo info = GetInfo(nAP);
			qqOh geom = new qqOh();
			double s = 2 * GetNodeRadius(nAP);
			geom.Add(new fhpl(0, 0));
			geom.Add(new fhpl(0, s));
			geom.Add(new fhpl(s, s));
			geom.Add(new fhpl(s, 0));
			info.convexHull = geom;
            info.offsetX = s / 2;
            info.offsetY = s / 2;
			info.extent = s;
		}

		/// <summary>
		/// Leaves without integrated labeling need only the node square. Otherwise the hull is
		/// built with the node center at the origin from the label points already in convexHull, a
		/// square of half side R and each child's hull as ArrangeSubtree rotated it into this
		/// frame. The result is shifted so its smallest X and Y are 0, and offsetX and offsetY
		/// record where the center moved to.
		/// </summary>
		private void CalcConvexHull(rAp6 A_0)
		{
            if (A_0.XApW() == 0 && !integratedEdgeLabeling && !integratedNodeLabeling) {
                InitConvexHull(A_0);
                return;
            }

            NodeInfo info = GetInfo(A_0);
            double R = GetNodeRadius(A_0);

            // create hull around the node and all children
            qqOh lst = new qqOh();
            if (info.convexHull != null) {
                lst.sqOo(info.convexHull);
            }
            lst.Add(new fhpl(-R, -R));
            lst.Add(new fhpl(-R, +R));
            lst.Add(new fhpl(+R, -R));
            lst.Add(new fhpl(+R, +R));

            gqJh children = A_0.LApb();
            while (children.vj5N()) {
                NodeInfo childInfo = GetInfo(children.qjnJ);
                lst.sqOo(childInfo.convexHull);
                children.fj57();
            }

            qqOh hull = ih1s.Jh1f(lst);
            double x = double.MaxValue;
            double y = double.MaxValue;
            WVYw cr = hull.Cursor();
            while (cr.vj5N()) {
                fhpl p = (fhpl) cr.sj55;
                if (p.X < x) {
                    x = p.X;
                }
                if (p.Y < y) {
                    y = p.Y;
                }
                cr.fj57();
            }

            rAp6 parent = null;
            if (A_0.cAp2().vj5N()) {
                parent = A_0.cAp2().qjnJ;
            }
            // Under an interleaved parent, extent is taken from the point (x, 0) on the near side
            // to the hull point farthest from it, through nhpx(...).bjxM().
            if (IsInterleaved(parent)) {
                double dx = 0;
                fhpl maxp = new fhpl(x, 0);
                fhpl geom = maxp;
                cr = hull.Cursor();
                while (cr.vj5N())
                {
                    fhpl p = (fhpl) cr.sj55;
                    double s = System.Math.Sqrt((p.X - maxp.X) * (p.X - maxp.X) + (p.Y - maxp.Y) * (p.Y - maxp.Y));
                    if (s > dx) {
                        dx = s;
                        geom = p;
                    }
                    cr.fj57();
                }
                info.extent = new nhpx(geom.X - x, geom.Y).bjxM();
            }

            // move hull to the origin
            qqOh shifted = new qqOh();
            cr = hull.Cursor();
            while (cr.vj5N()) {
                fhpl p = (fhpl) cr.sj55;
                shifted.Add(new fhpl(p.X - x, p.Y - y));
                cr.fj57();
            }
            info.convexHull = shifted;
            info.offsetX = -x;
            info.offsetY = -y;
		}

		/// <summary>
		/// Policies 0 and 1 differ only for nodes with exactly one outgoing edge.
		/// </summary>
		private bool UseRayLabeling(rAp6 g)
		{
		    if (nodeLabelingPolicy == 2) {
                return true;
            }
		    if (nodeLabelingPolicy == 0) {
                return g.XApW() > 1;
            }
		    return g.XApW() != 0;
		}

		/// <summary>
		/// Adds hull points for non-ray labels, which with policies 0 and 1 occur only on nodes
		/// with at most one outgoing edge and with policy 2 never. A leaf gets the label block
		/// beyond its radius A_1 on the +X side, away from the parent center; a node with one child
		/// gets the block centered on itself and pushes that child out by half the block's width.
		/// Example leaf: R 30, spacing 4, widest Aj2A 50 and total 24 give X 34 to 84, Y ±12 and
		/// center 59.
		/// </summary>
		private void AddNodeLabelHull(rAp6 A_0, double A_1, qqOh A_2)
		{
			gAYd[] nodeLabels = layoutGraph.Ej2R(A_0);
			if (nodeLabels.Length == 0)
			{
				return;
			}
            double total = 0.0;
            double maxWidthNode = 0.0;
			for (int i = 0; i < nodeLabels.Length; i++)
			{
                nhmK o = nodeLabels[i].CjeS;
                total += o.Vj2V;
                if (i > 0)
                {
                    total += nodeLabelSpacing;
                }
                double w = o.Aj2A;
                if (w > maxWidthNode)
                {
                    maxWidthNode = w;
                }
            }
			bool reverse = UseRayLabeling(A_0);
			double x = 0;
            if (!reverse)
            {
                double maxHeight = total / 2;
                if (A_0.XApW() == 0)
                {
                    A_2.Add(new fhpl(A_1 + nodeLabelSpacing + maxWidthNode, maxHeight));
                    A_2.Add(new fhpl(A_1 + nodeLabelSpacing + maxWidthNode, -maxHeight));
                    A_2.Add(new fhpl(A_1 + nodeLabelSpacing, maxHeight));
                    A_2.Add(new fhpl(A_1 + nodeLabelSpacing, -maxHeight));
                    x = A_1 + nodeLabelSpacing + maxWidthNode / 2;
                }
                else if (A_0.XApW() == 1)
                {
                    double halfWidth = maxWidthNode / 2;
                    A_2.Add(new fhpl(halfWidth, maxHeight));
                    A_2.Add(new fhpl(halfWidth, -maxHeight));
                    A_2.Add(new fhpl(-halfWidth, maxHeight));
                    A_2.Add(new fhpl(-halfWidth, -maxHeight));
                    GetInfo(A_0.LApb().qjnJ).Distance += halfWidth;
                }
            }
            // Ray-labeled nodes still get a LabelBox, with center 0 and the rotated flag; their
            // space came from EnlargeNodesForLabels.
            GetInfo(A_0).labelBox = new LabelBox(maxWidthNode, total, x, 0, reverse);
		}

		/// <summary>
		/// Stacks the labels along origTrans, which nhpx.whpo derives from the vector between the
		/// node and its parent for non-rotated labels and which stays (0, 1) otherwise. spos starts
		/// at half the stack height and drops by each label's Vj2V plus spacing: two labels of Vj2V
		/// 10 with spacing 4 give height 24 and offsets 7 and −7.
		/// </summary>
		private void PlaceNodeLabels(rAp6 A_0)
		{
			LabelBox spanningBox = GetInfo(A_0).labelBox;
			if (spanningBox == null)
				return;
			nhpx origTrans = new nhpx(0, 1);
			fhpl spine = null;
			nhpx spineDir = null;
			double center = spanningBox.GetCenter();
			double width = spanningBox.GetWidth();
			bool isRotated = spanningBox.IsRotated();

			spine = layoutGraph.JjK9(A_0);
			zaldaNia.Algorithms.Edge inEdge = A_0.CApn;
			if (inEdge != null && !isRotated)
			{
				spineDir = new nhpx(layoutGraph.JjK9(A_0), layoutGraph.JjK9(inEdge.Source));
				origTrans = nhpx.whpo(spineDir);
			}

			double spos = spanningBox.GetHeight() / 2.0;

			gAYd[] nodeLabels = layoutGraph.Ej2R(A_0);

			for (int i = 0; i < nodeLabels.Length; i++)
			{
				nhmK child = nodeLabels[i].CjeS;
				child.UYve(-origTrans.X, -origTrans.Y);
				if (!isRotated && spineDir != null)
				{
					spineDir.tYvc();
					// For a label narrower than the widest, delta = center − (width − Aj2A)/2
					// moves the spine along spineDir; a 30-wide label in a 50-wide box with center
					// 59 gives 49.
					double delta = center - (width - child.Aj2A) / 2d;
					if (delta > 0)
					{
						spineDir.EjfS(delta);
						spine = nhpx.Add(layoutGraph.JjK9(A_0), spineDir);
					}
				}
				nhpx translation = new nhpx(origTrans);
				double d2 = spos - child.Vj2V / 2.0;
				if (d2 == 0)
				{
					child.NYl1 = spine;
				}
				else
				{
					translation.EjfS(d2);
					child.NYl1 = nhpx.Add(spine, translation);
				}
				spos -= child.Vj2V;
				spos -= nodeLabelSpacing;
				nodeLabels[i].djeQ = nodeLabels[i].hjez.GjEb(child, layoutGraph.yj2l(A_0));
			}
		}

		/// <summary>
		/// Lays out the labels of the node's incoming edge toward the parent and appends their
		/// outline, at negative X, to the node's hull; positions keep positive X, which
		/// PlaceEdgeLabels negates. Each shuffle pass takes the not yet placed labels whose
		/// preferred mask shares a bit with that entry, so a label is handled by the first matching
		/// pass. Side labels join the negative-Y or positive-Y list by Ujfc() XOR the reversal
		/// flag, and center labels straddle Y 0 after both sides.
		/// </summary>
		private void AddEdgeLabelHull(rAp6 A_0, double A_1, qqOh A_2)
		{
			zaldaNia.Algorithms.Edge inedge = A_0.CApn;
			if (inedge == null)
			{
				return;
			}
			qqOh pbox = new qqOh();
			PAYe[] edgeLabels = layoutGraph.tj2G(inedge);
			// reversedEdges exists here because this method runs only with integrated edge
			// labeling, for which Yji9 creates it.
			bool isReversed = reversedEdges.GetBool(inedge);
			if (edgeLabels.Length == 0)
			{
				return;
			}
			sbyte[] shuffle = new sbyte[]{0x10, 0x02, 0x04, 0x00, 0x01, 0x08};

			System.Collections.Generic.IList<object> leftLabels = new Lqf3(2);
			System.Collections.Generic.IList<object> rightLabels = new Lqf3(2);
			System.Collections.Generic.IList<object> centerLabels = new Lqf3(2);
			System.Collections.Generic.IList<object> leftIndices = new Lqf3(2);
			System.Collections.Generic.IList<object> rightIndices = new Lqf3(2);
			System.Collections.Generic.IList<object> centerIndices = new Lqf3(2);
			EdgeLabelInfo oStructure = new EdgeLabelInfo(edgeLabels.Length, inedge);
			double distance = edgeLabelSpacing;

			// Label points already in the hull that reach further toward the parent than half of
			// rjam push the edge labels out by the difference.
			if (A_2 != null && !A_2.kqOp())
			{
				double minX = 0;
				WVYw cursor = A_2.Cursor();
				while (cursor.vj5N())
				{
					double x = ((fhpl) cursor.sj55).X;
					if (x < minX)
					{
						minX = x;
					}
					cursor.fj57();
				}
				if (minX < 0)
				{
					double gap = -minX - layoutGraph.rjam(A_0) / 2;
					if (gap > 0)
					{
						distance += gap;
					}
				}
			}

			oqwb placed = new oqwb();
			for (int s = 0; s < shuffle.Length; s++)
			{
				leftLabels.Clear();
				rightLabels.Clear();
				centerLabels.Clear();
				leftIndices.Clear();
				rightIndices.Clear();
				centerIndices.Clear();
				for (int i = 0; i < edgeLabels.Length; i++)
				{
					PAYe label = edgeLabels[i];
					if (placed.Contains(label))
					{
						continue;
					}
					YlRY model = label.mj2H;
					sbyte preferred = (sbyte) model.gjfq();
					int mask = preferred == 0 ? 31 : preferred;
					if ((mask & shuffle[s]) == 0)
					{
						continue;
					}
					placed.Add(label);
					if (model.Ljfx())
					{
						centerLabels.Add(label);
						centerIndices.Add(i);
					}
					else if (model.Ujfc() ^ isReversed)
					{
						leftLabels.Add(label);
						leftIndices.Add(i);
					}
					else
					{
						rightLabels.Add(label);
						rightIndices.Add(i);
					}
				}

				// Each side grows outward from distance, adding the spacing before a label
				// whenever the running distance is positive. Example: spacing 4, R 30 and one left
				// label with Aj2A 40 and Vj2V 10 give leftDistance 8, position (58, −5) and an
				// outline from X −38 to −78 at Y −10; center labels then start at the larger side
				// distance, 48.
				double leftDistance = distance;
				double rightDistance = distance;
				for (int i = 0; i < leftLabels.Count; i++)
				{
					if (leftDistance > 0)
					{
						leftDistance += edgeLabelSpacing;
					}
					nhmK o = ((PAYe) leftLabels[i]).CjeS;
					oStructure.SetPosition(gqw7.b((System.IConvertible) leftIndices[i]), new fhpl(A_1 + leftDistance + o.Aj2A * 0.5, -o.Vj2V * 0.5));
					pbox.Add(new fhpl(-(A_1 + leftDistance), -o.Vj2V));
					leftDistance += o.Aj2A;
					pbox.Add(new fhpl(-(A_1 + leftDistance), -o.Vj2V));
				}
				for (int i = 0; i < rightLabels.Count; i++)
				{
					if (rightDistance > 0)
					{
						rightDistance += edgeLabelSpacing;
					}
					nhmK o = ((PAYe) rightLabels[i]).CjeS;
					oStructure.SetPosition(gqw7.b((System.IConvertible) rightIndices[i]), new fhpl(A_1 + rightDistance + o.Aj2A * 0.5, o.Vj2V * 0.5));
					pbox.Add(new fhpl(-(A_1 + rightDistance), o.Vj2V));
					rightDistance += o.Aj2A;
					pbox.Add(new fhpl(-(A_1 + rightDistance), o.Vj2V));
				}
				distance = System.Math.Max(leftDistance, rightDistance);
				for (int i = 0; i < centerLabels.Count; i++)
				{
					if (distance > 0)
					{
						distance += edgeLabelSpacing;
					}
					nhmK o = ((PAYe) centerLabels[i]).CjeS;
					oStructure.SetPosition(gqw7.b((System.IConvertible) centerIndices[i]), new fhpl(A_1 + distance + o.Aj2A * 0.5, 0));
					double halfHeight = o.Vj2V * 0.5;
					pbox.Add(new fhpl(-(A_1 + distance), halfHeight));
					pbox.Add(new fhpl(-(A_1 + distance), -halfHeight));
					distance += o.Aj2A;
					pbox.Add(new fhpl(-(A_1 + distance), halfHeight));
					pbox.Add(new fhpl(-(A_1 + distance), -halfHeight));
				}
			}

			// For inner nodes the steepest |Y/X| among outline points gives a half opening angle
			// that CalcAngleSum uses as extra upper and lower angle; the point (−38, −10) has
			// slope about 0.26, and starting from double.Epsilon keeps the result positive.
			if (A_0.XApW() > 0)
			{
				double maxUp = double.Epsilon;
				double maxDown = double.Epsilon;
				HhGx cell = pbox.kqOD;
				while (cell.ShGg() != null)
				{
					fhpl p = (fhpl) cell.AhGX;
					double slope = p.Y / p.X;
					if (slope > 0 && slope > maxUp)
					{
						maxUp = slope;
					}
					else if (slope < 0 && System.Math.Abs(slope) > maxDown)
					{
						maxDown = System.Math.Abs(slope);
					}
					cell = cell.ShGg();
				}
				double maxSlope = System.Math.Max(maxUp, maxDown);
				double halfAngle = ih1s.dh1Z(nhpx.Angle(new nhpx(1, -maxSlope), new nhpx(1, maxSlope))) / 2;
				oStructure.extraUpperAngle = halfAngle;
				oStructure.extraLowerAngle = halfAngle;
			}

			if (A_2 == null)
				A_2 = new qqOh();

			A_2.sqOo(pbox);
			GetInfo(A_0).edgeLabelInfo = oStructure;
		}

		/// <summary>
		/// Turns the stored positions into oriented boxes around the node's final center, shifting
		/// by Y along vy and by the negated X along vx. Runs while edges still point away from the
		/// root, so inedge.Source is the parent; results go into EdgeLabelInfo.labels for
		/// ApplyEdgeLabelPositions.
		/// </summary>
		private void PlaceEdgeLabels(rAp6 A_0)
		{
			if (A_0.YAp5() == 0)
			{
				return;
			}
			zaldaNia.Algorithms.Edge inedge = A_0.CApn;
			PAYe[] edgeLabels = layoutGraph.tj2G(inedge);
			if (edgeLabels.Length == 0)
			{
				return;
			}

			EdgeLabelInfo oStructure = GetInfo(A_0).edgeLabelInfo;

			if (oStructure == null)
			{
				return;
			}
            if (oStructure.positions == null)
            {
                return;
            }
            nhpx vx = new nhpx(layoutGraph.JjK9(A_0), layoutGraph.JjK9(inedge.Source));

            nhpx vy = nhpx.whpo(vx);

            vx.tYvc();

            for (int i = 0; i < edgeLabels.Length; i++)
            {
                nhmK n = edgeLabels[i].CjeS;
                double py = oStructure.GetPosition(i).Y;
                fhpl center;
                if (py != 0)
                {
                    nhpx shift = new nhpx(vy);
                    shift.EjfS(py);
                    center = nhpx.Add(layoutGraph.JjK9(A_0), shift);
                }
                else
                {
                    center = layoutGraph.JjK9(A_0);
                }

                n.UYve(-vy.X, -vy.Y);

                double px = -oStructure.GetPosition(i).X;
                if (px != 0)
                {
                    nhpx translate = new nhpx(vx);
                    translate.EjfS(px);
                    n.NYl1 = nhpx.Add(center, translate);
                }
                else
                {
                    n.NYl1 = center;
                }
                oStructure.SetLabel(i, n);
            }
        }

		/// <summary>
		/// A single child and policy 2 keep distances as computed; the other policies are distinct
		/// values, so at most one alignment runs, after CalcChildArrangement has already measured
		/// the angles.
		/// </summary>
		private void AlignChildren(rAp6 g)
		{
			if (g.XApW() == 1)
			{
				return;
			}
			if (childAlignmentPolicy == 2)
			{
				return;
			}
			if (childAlignmentPolicy == 0)
			{
				AlignSameCenter(g);
			}
			if (childAlignmentPolicy == 1)
			{
				AlignCompact(g);
			}
			if (childAlignmentPolicy == 3)
			{
				AlignSmart(g);
			}
		}

		/// <summary>
		/// offs holds offsetX minus the radius for each child, the gap between the hull's near side
		/// and the child's own square. Without interleaving every Distance grows by the largest gap
		/// minus its own, so the squares line up: gaps 0, 15 and 5 add 15, 0 and 10. Interleaved
		/// nodes align even and odd positions separately and push the odd ones out by the spread of
		/// the even gaps.
		/// </summary>
		private void AlignSameCenter(rAp6 A_0)
		{
			if (A_0.XApW() == 0)
			{
				return;
			}
			double[] offs = new double[A_0.XApW()];
			double maxEven = 0;
			double maxOdd = 0;
			double minEven = double.MaxValue;
			int i = 0;
            bool left = IsInterleaved(A_0);
            bool penta = true;

			gqJh nc = A_0.LApb();
			while (nc.vj5N())
			{
				rAp6 kid = nc.qjnJ;
				double y = GetInfo(kid).offsetX - GetNodeRadius(kid);
				offs[i] = y;
				if (penta)
				{
					if (y > maxEven)
					{
						maxEven = y;
					}
					if (y < minEven)
					{
						minEven = y;
					}
				}
				else if (y > maxOdd)
				{
					maxOdd = y;
				}
				nc.fj57();
				i++;
				penta = !penta;
			}

			// When no child has a positive gap nothing needs moving.
			if (maxEven == 0 && maxOdd == 0)
			{
				return;
			}

			i = 0;
			if (!left)
			{
				maxEven = System.Math.Max(maxEven, maxOdd);
				nc = A_0.LApb();
				while (nc.vj5N())
				{
					GetInfo(nc.qjnJ).Distance += maxEven - offs[i];
					nc.fj57();
					i++;
				}
			}
			else
			{
				penta = true;
				double shift = maxEven - minEven;
				nc = A_0.LApb();
				while (nc.vj5N())
				{
					if (penta)
					{
						GetInfo(nc.qjnJ).Distance += maxEven - offs[i];
					}
					nc.fj57();
					i++;
					penta = !penta;
				}

				i = 0;
				penta = true;
				nc = A_0.LApb();
				while (nc.vj5N())
				{
					if (!penta)
					{
						GetInfo(nc.qjnJ).Distance += shift + (maxOdd - offs[i]);
					}
					nc.fj57();
					i++;
					penta = !penta;
				}
			}
		}

		/// <summary>
		/// Works like AlignSameCenter but on offsetX itself, so Distance + offsetX becomes equal
		/// for the children: offsets 30, 45 and 35 add 15, 0 and 10.
		/// </summary>
		private void AlignCompact(rAp6 A_0)
		{
			double lowest = 0;
			double higher = 0;
			double u = double.MaxValue;
			bool left = IsInterleaved(A_0);
			bool penta = true;

			gqJh nc = A_0.LApb();
			while (nc.vj5N())
			{
				double y = GetInfo(nc.qjnJ).offsetX;
				if (penta)
				{
					if (y > lowest)
					{
						lowest = y;
					}
					if (y < u)
					{
						u = y;
					}
				}
				else if (y > higher)
				{
					higher = y;
				}
				nc.fj57();
				penta = !penta;
			}

			penta = true;
			if (!left)
			{
				double max = System.Math.Max(lowest, higher);
				nc = A_0.LApb();
				while (nc.vj5N())
				{
					NodeInfo p = GetInfo(nc.qjnJ);
					p.Distance += max - p.offsetX;
					nc.fj57();
				}
				return;
			}

			double up = lowest - u;
			nc = A_0.LApb();
			while (nc.vj5N())
			{
				if (penta)
				{
					NodeInfo p = GetInfo(nc.qjnJ);
					p.Distance += lowest - p.offsetX;
				}
				nc.fj57();
				penta = !penta;
			}

			penta = true;
			nc = A_0.LApb();
			while (nc.vj5N())
			{
				if (!penta)
				{
					NodeInfo p = GetInfo(nc.qjnJ);
					p.Distance += up + (higher - p.offsetX);
				}
				nc.fj57();
				penta = !penta;
			}
		}

		/// <summary>
		/// Interleaved nodes fall back to AlignSameCenter. Otherwise only children with at most one
		/// outgoing edge set the target offsetX; every child below it is pushed out to it and
		/// larger ones stay.
		/// </summary>
		private void AlignSmart(rAp6 A_0)
		{
			if (IsInterleaved(A_0))
			{
				AlignSameCenter(A_0);
				return;
			}

			double lowest = 0;
			gqJh nc = A_0.LApb();
			while (nc.vj5N())
			{
				rAp6 kid = nc.qjnJ;
				if (kid.XApW() <= 1)
				{
					NodeInfo p = GetInfo(kid);
					if (p.offsetX > lowest)
					{
						lowest = p.offsetX;
					}
				}
				nc.fj57();
			}

            nc = A_0.LApb();
			while (nc.vj5N())
			{
				NodeInfo p = GetInfo(nc.qjnJ);
				double minus = lowest - p.offsetX;
				if (minus > 0)
				{
					p.Distance += minus;
				}
				nc.fj57();
			}
		}

		/// <summary>
		/// Two passes over the same traversal: label hulls first, so before any
		/// CalcChildArrangement a parent's AddNodeLabelHull has lengthened its single child's
		/// Distance and each node's edgeLabelInfo exists; then ArrangeSubtree, which needs every
		/// child's hull finished before its parent's.
		/// </summary>
		private void CalcConvexHulls(Cqsf A_0)
		{
			abortHandler.nYq9();
			gqJh dfs = A_0.iqsw();
			while (dfs.vj5N())
			{
				rAp6 current = dfs.qjnJ;
				if (integratedNodeLabeling)
				{
					AddNodeLabelHull(current, GetNodeRadius(current), GetInfo(current).convexHull);
				}
				if (integratedEdgeLabeling)
				{
					AddEdgeLabelHull(current, GetNodeRadius(current), GetInfo(current).convexHull);
				}
				dfs.fj57();
			}
			abortHandler.nYq9();
			gqJh nc = A_0.iqsw();
			while (nc.vj5N())
			{
				ArrangeSubtree(nc.qjnJ);
				nc.fj57();
			}
		}

		/// <summary>
		/// For a node with children it computes angles, aligns, then rotates each child's hull into
		/// the node's frame with the node at the origin. The first child's rotation starts from
		/// half the wedge, 180 − (360 − wedge)/2 or 170 for 340, minus its lower and additional
		/// angle, and each child advances the running start by its total angle. Odd-position
		/// children of an interleaved node first get the node's extent added to Distance.
		/// </summary>
		private void ArrangeSubtree(rAp6 A_0)
		{
            if (A_0.XApW() > 0)
            {
                CalcChildArrangement(A_0);
                AlignChildren(A_0);
                bool isInterleaved = IsInterleaved(A_0);
                double parity = 0;
                if (isInterleaved)
                {
                    parity = GetInfo(A_0).extent;
                }

                bool ptH = false;
                double startWA = 0;
                double wAngle = 180 - (360 - GetWedgeAngle(A_0)) / 2;
                gqJh nc = A_0.LApb();
                while (nc.vj5N())
                {
                    rAp6 current = nc.qjnJ;
                    NodeInfo curInfo = GetInfo(current);

                    if (isInterleaved && ptH)
                    {
                        curInfo.Distance += parity;
                    }

                    double dunk = ih1s.kh1w(wAngle - startWA - (curInfo.LowerAngle + curInfo.AdditionalAngle));
                    ptH = !ptH;
                    startWA += curInfo.GetTotalAngle();
                    double sinusRotation = System.Math.Sin(dunk);
                    double cosRotation = System.Math.Cos(dunk);
                    HhGx cu = curInfo.convexHull.kqOD;

                    // now rotate by the offset value
                    while (cu != null)
                    {
                        fhpl p = (fhpl) cu.AhGX;
                        // Adding Distance and subtracting offsetY puts the parent at the origin
                        // and the child's center on the X axis before rotating.
                        double y = p.X + curInfo.Distance;
                        double z = p.Y - curInfo.offsetY;

                        cu.AhGX = new fhpl(y * cosRotation - sinusRotation * z, y * sinusRotation + cosRotation * z);
                        cu = cu.ShGg();
                    }

                    // rotate also the "mid"
                    double mid = curInfo.offsetX + curInfo.Distance;
                    curInfo.offsetX = mid * cosRotation;
                    curInfo.offsetY = mid * sinusRotation;
                    nc.fj57();
                }
            }
            CalcConvexHull(A_0);
        }

		/// <summary>
		/// Places the root at (0, 0) and works downward: each child's offset is rotated by π +
		/// atan2(parent − node), the direction from the parent to this node, because every offset
		/// was built with the parent side on −X; the root uses angle 0. A node is passed to zqOU
		/// only after its position is set, and each offset is overwritten by its rotated value.
		/// </summary>
		private void AssignCoordinates(rAp6 A_0)
		{
			layoutGraph.djKu(A_0, 0, 0);

            Cqsf dfs = new Cqsf(A_0);
            while (!dfs.kqOp())
            {
                rAp6 current = dfs.GqsS();
                fhpl node = layoutGraph.JjK9(current);
                double angle = 0;
                if (current.YAp5() > 0)
                {
                    rAp6 parent = current.cAp2().qjnJ;
                    fhpl parentPos = layoutGraph.JjK9(parent);
                    angle = System.Math.PI + System.Math.Atan2(parentPos.Y - node.Y, parentPos.X - node.X);
                }
                gqJh nc = current.LApb();
				while (nc.vj5N())
				{
					rAp6 child = nc.qjnJ;
					NodeInfo childInfo = GetInfo(child);
                    if (angle != 0)
                    {
                        double rcos = System.Math.Cos(angle);
                        double rsin = System.Math.Sin(angle);
                        double dx = childInfo.offsetX * rcos - rsin * childInfo.offsetY;
                        double dy = childInfo.offsetX * rsin + rcos * childInfo.offsetY;
                        childInfo.offsetX = dx;
                        childInfo.offsetY = dy;
                    }
                    layoutGraph.djKu(child, node.X + childInfo.offsetX, node.Y + childInfo.offsetY);
                    if (child.XApW() > 0)
                    {
                        dfs.zqOU(child);
                    }
                    nc.fj57();
				}
			}
		}

		/// <summary>
		/// Half of sqrt(rjam² + Cjap²) plus half the minimum distance: rjam 30 and Cjap 40 give 25
		/// + 5 = 30. With overlaps allowed the smaller (30 + 40)/4 + 5 = 22.5 is used.
		/// </summary>
		private double GetNodeRadius(rAp6 A_0)
		{
			if (allowOverlaps)
			{
				return (layoutGraph.rjam(A_0) + layoutGraph.Cjap(A_0)) / 4 + 0.5 * minimumNodeDistance;
			}

            double sq = layoutGraph.rjam(A_0);
			double sqt = layoutGraph.Cjap(A_0);
			double s = System.Math.Sqrt(sq * sq + sqt * sqt) / 2;
			return s + 0.5 * minimumNodeDistance;
		}

		/// <summary>
		/// Subtree weights differing by more than 1000 decide, the lighter comparing as smaller;
		/// closer weights fall back to aA0I.uA6H on the total angles. Example: 5000 against 6500
		/// gives −1, while 5000 against 5800 goes to the angle comparison.
		/// </summary>
		private class WeightComparer : System.Collections.Generic.IComparer<object>, aA0I.pA6A
		{
		    private readonly BalloonLayout layout;

		    public virtual int Compare(object g, object h)
		    {
                rAp6 first = ((zaldaNia.Algorithms.Edge)g).Target;
                rAp6 sec = ((zaldaNia.Algorithms.Edge)h).Target;
                double fp = layout.nodeWeights.GetDouble(first);
                double sp = layout.nodeWeights.GetDouble(sec);
                if (fp > sp + 1000)
                {
                    return 1;
                }
                if (fp + 1000 < sp) {
                    return -1;
                }
                return aA0I.uA6H(layout.GetInfo(first).GetTotalAngle(), layout.GetInfo(sec).GetTotalAngle());
		    }

			internal WeightComparer(BalloonLayout layout)
			{
                this.layout = layout;
			}
		}

		private class SizeComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly BalloonLayout layout;

			public virtual int Compare(object g, object h)
			{
			    rAp6 first = ((zaldaNia.Algorithms.Edge)g).Target;
                rAp6 sec = ((zaldaNia.Algorithms.Edge)h).Target;
                return aA0I.uA6H(layout.GetInfo(first).GetTotalAngle(), layout.GetInfo(sec).GetTotalAngle());
			}

			internal SizeComparer(BalloonLayout layout)
			{
                this.layout = layout;
			}
		}

		/// <summary>
		/// A smaller extent compares as smaller; equal extents fall back to aA0I.uA6H on the total
		/// angles.
		/// </summary>
		private class ExtentComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly BalloonLayout layout;

			public virtual int Compare(object g, object h)
			{
			    rAp6 firstN = ((zaldaNia.Algorithms.Edge)g).Target;
                rAp6 secN = ((zaldaNia.Algorithms.Edge)h).Target;
                double gv1 = layout.GetInfo(firstN).extent;
                double gv2 = layout.GetInfo(secN).extent;
                if (gv1 > gv2)
                {
                    return 1;
                }
                if (gv1 < gv2) {
                    return -1;
                }
                return aA0I.uA6H(layout.GetInfo(firstN).GetTotalAngle(), layout.GetInfo(secN).GetTotalAngle());
			}

			internal ExtentComparer(BalloonLayout layout)
			{
                this.layout = layout;
			}
		}
	}
}
