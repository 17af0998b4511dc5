/*
 * Lays out a grouped graph as nested circles: each group gets a square size of twice a computed
 * radius, its children sit at distances derived from that radius, and edges are then routed along
 * the group hierarchy. Yji9 loads an optional per-graph node comparer and runs TryApplyLayout.
 * That method builds a klQi hierarchy and inserts a temporary virtual root when several top-level
 * nodes exist. It normalizes subtree sizes, reads collapsed-subtree flags, numbers each node among
 * its siblings, places subtrees bottom-up and hands the root to Gq2w. RouteEdges then builds each
 * edge's points from the ancestor path between its ends. Cleanup removes the virtual root and
 * restores the grouping data it replaced.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Layout stage whose fields hold state for a single run; they are set in TryApplyLayout and
	/// released or reset in Cleanup.
	/// </summary>
	public class CactusGroupLayout : bAT6
	{
		/// <summary>
		/// 3π/2, the default angle written to every node before placement and the direction along
		/// which children are measured and offset.
		/// </summary>
		private const double ThreeHalfPi = 4.71238898038469;
		/// <summary>
		/// π/2, a quarter turn used to turn a slice's middle direction into the start of a child's
		/// π wedge and to shift extents and side points.
		/// </summary>
		private const double HalfPi = 1.5707963267948966;

		private LqyC graph;
		private klQi hierarchy;
		private NqCc innerCollapsedGroups;
		private NqCc collapsedSubtreeRoots;
		/// <summary>
		/// Per-node size: a leaf's larger dimension, a group's sum over its children, all divided
		/// by the smallest leaf value so the smallest leaf becomes 1.
		/// </summary>
		private NqCc subtreeSizes;
		/// <summary>
		/// Created once in the constructor and reused across runs; placement overwrites the entry
		/// of every node it touches.
		/// </summary>
		private NqCc nodeAngles;
		private NqCc radii;
		/// <summary>
		/// Index of each node among its siblings, 0..n-1 per sibling set; the placing and
		/// collecting loops rely on these indices being unique to fill their arrays.
		/// </summary>
		private NqCc childOrder;
		/// <summary>
		/// Filled only when ParentOverlapRatioDpKey is present; otherwise every node uses
		/// defaultParentOverlapRatio.
		/// </summary>
		private NqCc parentOverlapRatios;
		/// <summary>
		/// Side and border points per node, computed once in ComputeSidePoints before any edge is
		/// routed.
		/// </summary>
		private NqCc firstSidePoints;
		private NqCc secondSidePoints;
		private NqCc firstSideBorderPoints;
		private NqCc secondSideBorderPoints;
		private readonly iq4j edgeBundling;
		private bool hasParentOverlapRatios;
		private bool fromSketchMode;
		private bool hasCollapsedSubtrees;
		/// <summary>
		/// Set by ConfigureGroupSizing from groupSizingPolicy; together they decide whether
		/// ChildrenFit also measures all descendants.
		/// </summary>
		private bool ignoreDescendantExtents;
		private bool alwaysConsiderDescendantExtents;
		/// <summary>
		/// These three flags are overwritten per edge by ConfigureBundling, so each edge is routed
		/// with its own descriptor's settings.
		/// </summary>
		private bool curveFitting;
		private bool bundled;
		private bool useSidePoints;
		private double defaultParentOverlapRatio;
		/// <summary>
		/// Smallest leaf size found by ComputeSubtreeSizes; all subtree sizes are divided by it.
		/// </summary>
		private double minimumLeafSize;
		/// <summary>
		/// Copies of the three grouping keys taken before the virtual root replaces them; null
		/// means that key had no provider and is removed on restore.
		/// </summary>
		private NqCc backupParentIds;
		private NqCc backupGroupFlags;
		private NqCc backupNodeIds;
		/// <summary>
		/// Both flags tell Cleanup what to undo; they are set together in InsertVirtualRoot and
		/// cleared as Cleanup undoes each change.
		/// </summary>
		private bool dataProvidersReplaced;
		private bool virtualRootInserted;
		/// <summary>
		/// Compared by reference in several places: only this exact instance triggers the
		/// alternating sort and alternating iteration direction.
		/// </summary>
		private readonly IComparer<object> defaultNodeComparer;
		private IComparer<object> nodeComparer;
		/// <summary>
		/// Comparer taken from the graph for the current run; it wins over NodeComparer and is
		/// cleared after the run.
		/// </summary>
		private IComparer<object> providedNodeComparer;
		private double mappingExponent = 1d;
		private bool integratedNodeLabeling = true;
		private bool labelingEnabled = true;
		private bool addBorderPoints = true;
		private double bundlingStrength = 1d;
		/// <summary>
		/// Angular range in radians given to the children of a top-level node; deeper groups always
		/// use π.
		/// </summary>
		internal double wedgeInRad = Math.PI;
		/// <summary>
		/// 0 to 2. With 2 leaves also get stacked labels; with 0 stacked labels follow the node
		/// angle for nodes that have a parent.
		/// </summary>
		private sbyte nodeLabelingPolicy = 1;
		/// <summary>
		/// Accepts 0, 1 or 3; ConfigureGroupSizing turns it into the two descendant-extent flags.
		/// </summary>
		private sbyte groupSizingPolicy = 1;
		private double nodeLabelSpacing = 4d;

		public CactusGroupLayout()
		{
			// The default comparer reads subtreeSizes, so it gives meaningful results only during
			// a run after ComputeSubtreeSizes.
			defaultNodeComparer = new TypComparer(this);
			nodeComparer = defaultNodeComparer;
			sjiy(false);
			VjMA(false);
			RjiQ(false);
			edgeBundling = new iq4j();
			edgeBundling.QjD9(1d);
			edgeBundling.XjDU.UjDP(true);
			nodeAngles = uhOT.chOk();
		}

		public virtual bool FromSketchMode
		{
			get { return fromSketchMode; }
			set { fromSketchMode = value; }
		}

		public virtual double NodeLabelSpacing
		{
			get { return nodeLabelSpacing; }
			// Zero is accepted; only negative values throw.
			set
			{
				if (value >= 0)
					nodeLabelSpacing = value;
				else
					throw new ArgumentException("Node label spacing may not be negative");
			}
		}

		/// <summary>
		/// Replaced for a single run when the graph carries a comparer under NodeComparerDpKey.
		/// </summary>
		[NotNull]
		public virtual IComparer<object> NodeComparer
		{
			get { return nodeComparer; }
			set { nodeComparer = value; }
		}

		/// <summary>
		/// Reads the comparer stored for the graph key graph.aApH; a missing provider, missing key
		/// or value of another type leaves providedNodeComparer null.
		/// </summary>
		private void initDp(LqyC graph)
		{
			IDataProvider provider = graph.ijb7(NodeComparerDpKey);
			rAp6 key = graph.aApH;
			if (provider != null && key != null)
				providedNodeComparer = provider.Get(key) as IComparer<object>;
			else
				providedNodeComparer = null;
		}

		private void deinitDp()
		{
			providedNodeComparer = null;
		}

		/// <summary>
		/// The per-graph comparer takes precedence over the NodeComparer property.
		/// </summary>
		private IComparer<object> GetNodeComparer()
		{
			if (providedNodeComparer != null)
				return providedNodeComparer;
			return NodeComparer;
		}

		public virtual bool IntegratedNodeLabeling
		{
			get { return integratedNodeLabeling; }
			set { integratedNodeLabeling = value; }
		}

		public virtual NodeLabelingPolicy NodeLabelingPolicy
		{
			get { return (NodeLabelingPolicy) nodeLabelingPolicy; }
			// The enum value is checked as a number in 0..2; anything else throws with that number
			// in the message.
			set
			{
				var temp = (sbyte) value;
				if (temp >= 0 && temp <= 2)
					nodeLabelingPolicy = temp;
				else
					throw new ArgumentException("Invalid node labeling policy: " + temp);
			}
		}

		public virtual WlQp GroupSizingPolicy
		{
			get { return (WlQp) groupSizingPolicy; }
			// Value 2 is rejected; only 0, 1 and 3 have a case in ConfigureGroupSizing.
			set
			{
				var temp = (sbyte) value;
				if ((temp >= 0 && temp <= 1) || temp == 3)
					groupSizingPolicy = temp;
				else
					throw new ArgumentException("Invalid group sizing policy: " + temp);
			}
		}

		public virtual bool LabelingEnabled
		{
			get { return labelingEnabled; }
			set { labelingEnabled = value; }
		}

		public virtual double WedgeInDegrees
		{
			get { return ih1s.dh1Z(wedgeInRad); }
			// Must lie in (0, 360]; the value is stored in wedgeInRad after ih1s.kh1w converts it.
			set
			{
				if (value <= 0d)
					throw new ArgumentException("Wedge must have positive area");
				else if (value > 360d)
					throw new ArgumentException("Wedge can't be larger than 360 degrees");
				wedgeInRad = ih1s.kh1w(value);
			}
		}

		[NotNull]
		public virtual iq4j EdgeBundling
		{
			get { return edgeBundling; }
		}

		[NotNull]
		public virtual IComparer<object> DefaultNodeComparer
		{
			get { return defaultNodeComparer; }
		}

		internal virtual bool HasCollapsedSubtrees
		{
			get { return hasCollapsedSubtrees; }
		}

		internal virtual void SetMappingExponent(double exponent)
		{
			mappingExponent = exponent;
		}

		internal virtual klQi GetHierarchy()
		{
			return hierarchy;
		}

		internal virtual NqCc GetNodeAngles()
		{
			return nodeAngles;
		}

		internal virtual NqCc GetInnerCollapsedGroups()
		{
			return innerCollapsedGroups;
		}

		internal virtual NqCc GetCollapsedSubtreeRoots()
		{
			return collapsedSubtreeRoots;
		}

		internal virtual NqCc GetChildOrder()
		{
			return childOrder;
		}

		internal virtual LqyC GetGraph()
		{
			return graph;
		}

		internal virtual NqCc GetParentOverlapRatios()
		{
			return parentOverlapRatios;
		}

		internal virtual bool HasParentOverlapRatios()
		{
			return hasParentOverlapRatios;
		}

		internal virtual double GetDefaultParentOverlapRatio()
		{
			return defaultParentOverlapRatio;
		}

		/// <summary>
		/// deinitDp runs in finally so a comparer taken from this graph never carries over to a
		/// later run, even when layout throws.
		/// </summary>
		public override void Yji9([NotNull] LqyC graph)
		{
			initDp(graph);
			try
			{
				TryApplyLayout(graph);
			}
			finally
			{
				deinitDp();
			}
		}

		/// <summary>
		/// Step order matters: sizes must exist before InitChildOrder because the default comparer
		/// reads them, collapsed flags before PlaceSubtree reads them, and final positions before
		/// RouteEdges uses them.
		/// </summary>
		private void TryApplyLayout([NotNull] LqyC graph)
		{
			khli abortHandler = khli.shl7(graph);
			this.graph = graph;
			ConfigureGroupSizing();
			InitParentOverlapRatios();
			hierarchy = new klQi(graph);
			Cqsf topLevelNodes = hierarchy.aYUs(hierarchy.kYUL);
			// With no top-level nodes there is nothing to place; the hierarchy is disposed and the
			// method returns before the try block.
			if (topLevelNodes == null || topLevelNodes.Count == 0)
			{
				hierarchy.TjeK();
				return;
			}

			rAp6 root;
			// A single top-level node is the root; with several, the grouping data is backed up
			// and a virtual root is inserted so one tree covers all nodes.
			if (topLevelNodes.Count == 1)
			{
				root = topLevelNodes.CqsZ();
			}
			else
			{
				BackupGroupingData();
				root = InsertVirtualRoot(topLevelNodes);
			}

			// Reset so Cleanup does not release a map from an earlier run if a step throws before
			// InitChildOrder.
			childOrder = null;
			try
			{
				ComputeSubtreeSizes();
				InitCollapsedSubtrees();
				InitChildOrder(root);
				PlaceSubtree(root);
				Gq2w placer = new Gq2w(this);
				placer.f(root);
				abortHandler.nYq9();
				RouteEdges();
			}
			finally
			{
				Cleanup();
			}
		}

		/// <summary>
		/// The root gets index 0 and its children are numbered starting with a non-reversed level.
		/// </summary>
		private void InitChildOrder(rAp6 root)
		{
			childOrder = graph.IjbT();
			childOrder.SetInt(root, 0);
			AssignChildOrder(root, false);
		}

		/// <summary>
		/// Numbers a node's sorted children in the chosen direction and recurses with reverse
		/// flipped, so direction can alternate per level. Example with default comparer outside
		/// sketch mode: sorted [a, b, c] on a reversed level is walked backward, giving c=0, b=1,
		/// a=2.
		/// </summary>
		private void AssignChildOrder(rAp6 node, bool reverse)
		{
			if (IsLeaf(node))
				return;
			Cqsf children = hierarchy.aYUs(node);
			bool keepOrder = SortChildren(children, node);
			int index = 0;
			// When sketch mode found only ties and sorted by comparer, reversed levels are walked
			// backward; otherwise ShouldIterateForward decides.
			bool forward = (keepOrder && reverse) ? false : ShouldIterateForward(reverse);
			HhGx cell = forward ? children.kqOD : children.TqOI;
			while (cell != null)
			{
				rAp6 child = (rAp6) cell.AhGX;
				childOrder.SetInt(child, index);
				AssignChildOrder(child, !reverse);
				index++;
				cell = forward ? cell.ShGg() : cell.dhG5();
			}
		}

		/// <summary>
		/// Only the default comparer outside sketch mode alternates direction per level; a custom
		/// comparer or sketch mode always walks forward.
		/// </summary>
		private bool ShouldIterateForward(bool reverse)
		{
			if (!fromSketchMode)
			{
				if (GetNodeComparer() == defaultNodeComparer)
					return !reverse;
			}
			return true;
		}

		/// <summary>
		/// Sketch mode first sorts by angle around the parent; if any neighbouring pair compares
		/// unequal, that angular order is kept and false is returned. If all pairs tie and there
		/// are at least two children, the comparer sorts them and true is returned. With fewer than
		/// two children nothing more is sorted.
		/// </summary>
		private bool SortChildren(Cqsf children, rAp6 parent)
		{
			bool useComparer = true;
			bool result = false;
			if (fromSketchMode)
			{
				result = children.Count > 1;
				useComparer = children.Count > 1;
				ParameterComparator comparator = new ParameterComparator(this, parent, GetReferenceAngle(parent), graph);
				children.iqOg(comparator);
				rAp6[] sorted = children.Mqs4();
				double epsilon = 0.001;
				for (int index = 0; index < sorted.Length - 1; index++)
				{
					if (Math.Abs(comparator.Compare(sorted[index], sorted[index + 1])) > epsilon)
					{
						result = false;
						useComparer = false;
						break;
					}
				}
			}
			// A custom comparer sorts plainly; the default one goes through SortAlternating.
			if (useComparer)
			{
				IComparer<object> comparer = GetNodeComparer();
				if (comparer != defaultNodeComparer)
					children.iqOg(comparer);
				else
					SortAlternating((IList<object>) children, comparer);
			}
			return result;
		}

		/// <summary>
		/// Direction of the node seen from its nearest ancestor whose center differs by at least 1
		/// unit. Top-level nodes, and nodes with no such ancestor, get 3π/2; children of the
		/// virtual root are measured from the centroid of all top-level nodes.
		/// </summary>
		private double GetReferenceAngle(rAp6 node)
		{
			rAp6 ancestor = hierarchy.MYUt(node);
			if (ancestor == null)
				return NormalizeAngle(ThreeHalfPi);
			if (virtualRootInserted && hierarchy.MYUt(ancestor) == null)
				return GetAngleToTopLevelCentroid(node);
			// HaveSameCenter returns false for null, so this loop ends at the top of the
			// hierarchy.
			while (HaveSameCenter(node, ancestor))
				ancestor = hierarchy.MYUt(ancestor);
			if (ancestor != null)
				return GetAngle(graph.JjK9(ancestor), node);
			return NormalizeAngle(ThreeHalfPi);
		}

		/// <summary>
		/// Signed angle at the node center between the leftward direction and the reference point,
		/// normalized to [0, 2π). Example: a reference point directly to the right gives π, one
		/// directly to the left gives 0.
		/// </summary>
		private double GetAngle(fhpl reference, rAp6 node)
		{
			fhpl center = graph.JjK9(node);
			fhpl left = new fhpl(center.X - 50d, center.Y);
			return NormalizeAngle(CalculateAngle(center, left, reference));
		}

		/// <summary>
		/// Averages the centers of the virtual root's children and measures the node's angle to
		/// that point; calling it without a virtual root throws.
		/// </summary>
		private double GetAngleToTopLevelCentroid(rAp6 node)
		{
			if (!virtualRootInserted)
				throw new InvalidOperationException();
			rAp6 root = hierarchy.aYUs(hierarchy.kYUL).CqsZ();
			Cqsf topLevelNodes = hierarchy.aYUs(root);
			double sumX = 0d;
			double sumY = 0d;
			for (gqJh it = topLevelNodes.iqsw(); it.vj5N(); it.fj57())
			{
				fhpl center = graph.JjK9(it.qjnJ);
				sumX += center.rhp3;
				sumY += center.LhpO;
			}
			fhpl centroid = new fhpl(sumX / topLevelNodes.Count, sumY / topLevelNodes.Count);
			return GetAngle(centroid, node);
		}

		/// <summary>
		/// Maps any angle into [0, 2π); the inner add handles the negative remainder of %. Example:
		/// -π/2 gives -π/2 + 2π = 3π/2.
		/// </summary>
		private static double NormalizeAngle(double angle)
		{
			return (angle % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
		}

		/// <summary>
		/// Centers count as equal when both x and y differ by less than 1.
		/// </summary>
		internal bool HaveSameCenter(rAp6 node, rAp6 other)
		{
			if (other == null)
				return false;
			double tolerance = 1d;
			fhpl nodeCenter = graph.JjK9(node);
			fhpl otherCenter = graph.JjK9(other);
			double dx = Math.Abs(nodeCenter.X - otherCenter.X);
			double dy = Math.Abs(nodeCenter.Y - otherCenter.Y);
			if (dx < tolerance)
				return dy < tolerance;
			return false;
		}

		/// <summary>
		/// Places from the root using subtree-size slices, then places every label if labeling is
		/// on.
		/// </summary>
		internal virtual void LayoutRadially(rAp6 root)
		{
			PlaceRadiallyFromRoot(root);
			if (labelingEnabled)
				PlaceAllLabels();
		}

		/// <summary>
		/// Builds replacement maps for the three grouping keys. If the graph was not grouped, every
		/// node gets the new node as parent and no group flag; otherwise existing parent values and
		/// flags are copied. A node's id falls back to the node object itself.
		/// </summary>
		private rAp6 InsertVirtualRoot(Cqsf topLevelNodes)
		{
			dataProvidersReplaced = true;
			virtualRootInserted = true;
			NqCc parentIds = uhOT.chOk();
			NqCc groupFlags = uhOT.chOk();
			NqCc nodeIds = uhOT.chOk();
			IDataProvider parentIdProvider = graph.ijb7(LlQv.ilQE);
			IDataProvider groupFlagProvider = graph.ijb7(LlQv.KlQe);
			IDataProvider nodeIdProvider = graph.ijb7(LlQv.QlQB);
			bool grouped = klQi.LlQM(graph);
			rAp6 virtualRoot = graph.tjbA();
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				parentIds.Set(node, !grouped ? virtualRoot : parentIdProvider.Get(node));
				groupFlags.SetBool(node, grouped && groupFlagProvider.GetBool(node));
				object id = node;
				if (nodeIdProvider != null && nodeIdProvider.Get(node) != null)
					id = nodeIdProvider.Get(node);
				nodeIds.Set(node, id);
			}
			// The virtual root is a group without parent and is its own id, so the top-level
			// nodes' parent value set below matches that id.
			parentIds.Set(virtualRoot, null);
			groupFlags.SetBool(virtualRoot, true);
			nodeIds.Set(virtualRoot, virtualRoot);
			for (gqJh it = topLevelNodes.iqsw(); it.vj5N(); it.fj57())
			{
				parentIds.Set(it.qjnJ, virtualRoot);
			}
			graph.ujeh(LlQv.ilQE, parentIds);
			graph.ujeh(LlQv.KlQe, groupFlags);
			graph.ujeh(LlQv.QlQB, nodeIds);
			// The old hierarchy is disposed and rebuilt so it sees the virtual root as the single
			// top-level node.
			hierarchy.TjeK();
			hierarchy = new klQi(graph);
			return virtualRoot;
		}

		/// <summary>
		/// ComputeSubtreeSize returns the smallest leaf size in each tree, and the minimum over all
		/// trees divides every node. Example: a group with leaves 10, 20, 30 stores 60; dividing by
		/// 10 gives leaves 1, 2, 3 and the group 6.
		/// </summary>
		private void ComputeSubtreeSizes()
		{
			subtreeSizes = uhOT.chOk();
			minimumLeafSize = double.MaxValue;
			for (gqJh it = hierarchy.aYUs(hierarchy.kYUL).iqsw(); it.vj5N(); it.fj57())
			{
				minimumLeafSize = Math.Min(minimumLeafSize, ComputeSubtreeSize(it.qjnJ));
			}
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				subtreeSizes.SetDouble(node, subtreeSizes.GetDouble(node) / minimumLeafSize);
			}
		}

		/// <summary>
		/// Stores a leaf's larger dimension, or a group's sum over its children, and returns the
		/// smallest leaf value found below the node.
		/// </summary>
		private double ComputeSubtreeSize(rAp6 node)
		{
			if (IsLeaf(node))
			{
				double size = Math.Max(graph.rjam(node), graph.Cjap(node));
				subtreeSizes.SetDouble(node, size);
				return size;
			}
			Cqsf children = hierarchy.aYUs(node);
			double sum = 0d;
			double minimum = double.MaxValue;
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				minimum = Math.Min(minimum, ComputeSubtreeSize(child));
				sum += subtreeSizes.GetDouble(child);
			}
			subtreeSizes.SetDouble(node, sum);
			return minimum;
		}

		/// <summary>
		/// Collapsed maps exist only when the provider does, which is why every reader checks
		/// hasCollapsedSubtrees first.
		/// </summary>
		private void InitCollapsedSubtrees()
		{
			hasCollapsedSubtrees = false;
			IDataProvider provider = graph.ijb7(CollapsedSubtreeRootsDpKey);
			if (provider == null)
				return;
			collapsedSubtreeRoots = uhOT.chOk();
			innerCollapsedGroups = uhOT.chOk();
			hasCollapsedSubtrees = true;
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				bool collapsed = provider.GetBool(node);
				collapsedSubtreeRoots.SetBool(node, collapsed);
				// A flagged node marks every group below it as inner, but not itself and not
				// leaves.
				if (collapsed)
					MarkCollapsedDescendants(node);
			}
		}

		/// <summary>
		/// Places children first so their sizes are known, then sizes the group around them, and
		/// returns half of the node's smaller dimension to its caller. Leaves are moved to the
		/// origin. Example: children returning 10 and 20 at depth 1 start the radius at 1.25 × 20 =
		/// 25, raised further if Gq2w.a asks for more.
		/// </summary>
		private double PlaceSubtree(rAp6 node)
		{
			nodeAngles.SetDouble(node, ThreeHalfPi);
			if (IsLeaf(node))
			{
				graph.djKu(node, 0d, 0d);
				PlaceLabels(node);
			}
			else
			{
				Cqsf children = hierarchy.aYUs(node);
				double radius = double.MinValue;
				for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
				{
					double childRadius = PlaceSubtree(it.qjnJ);
					radius = Math.Max(radius, childRadius);
				}
				radius = GetRadiusFactor(node) * radius;
				radius = Math.Max(radius, Gq2w.a(graph, node));
				if (integratedNodeLabeling)
					radius = Math.Max(radius, Gq2w.a(graph, node, nodeLabelSpacing));
				PlaceChildren(node, children, radius);
				PlaceLabels(node);
				if (hasCollapsedSubtrees && collapsedSubtreeRoots.GetBool(node))
					PlaceCollapsedSubtree(node);
			}
			// After PlaceChildren this is the radius the group was resized to, so the parent's
			// radius search starts from its largest child.
			return Math.Min(graph.rjam(node), graph.Cjap(node)) / 2d;
		}

		/// <summary>
		/// Adds 10% slack: the children's extents must fit in the wedge divided by 1.1, e.g. about
		/// 2.856 rad within π.
		/// </summary>
		private static double AddMargin(double value)
		{
			return 1.1 * value;
		}

		/// <summary>
		/// Depth 0 gives 0; otherwise 1 + 0.25/depth, e.g. 1.25 at depth 1 and 1.125 at depth 2,
		/// tending to 1 for deep groups.
		/// </summary>
		internal virtual double GetRadiusFactor(rAp6 node)
		{
			double depth = GetDepth(node);
			if (depth == 0d)
				return 0d;
			return 1d + 0.25 / depth;
		}

		/// <summary>
		/// Finds the smallest radius at which all children fit: it doubles until the children fit,
		/// then bisects between the last failing and first fitting radius until they differ by at
		/// most 0.1. Example: 10 fails, 20 fails, 40 fits, so the search narrows within 20..40.
		/// </summary>
		private void PlaceChildren(rAp6 parent, Cqsf children, double minRadius)
		{
			bool isTopLevel = hierarchy.MYUt(parent) == null;
			double wedge = isTopLevel ? wedgeInRad : Math.PI;
			double radius = minRadius;
			NqCc extents = uhOT.chOk();
			// extents is overwritten by every ChildrenFit call; the arrangement below reads
			// whatever the last call stored.
			while (!ChildrenFit(parent, children, radius, extents, wedge))
			{
				minRadius = radius;
				radius *= 2d;
			}
			while (radius - minRadius > 0.1)
			{
				double middle = minRadius + (radius - minRadius) / 2d;
				if (ChildrenFit(parent, children, middle, extents, wedge))
					radius = middle;
				else
					minRadius = middle;
			}
			if (isTopLevel)
				nodeAngles.SetDouble(parent, ThreeHalfPi);

			// Orders children by their childOrder index, which must cover 0..n-1 without gaps.
			rAp6[] ordered = new rAp6[children.Count];
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				ordered[childOrder.GetInt(child)] = child;
			}
			double occupied = 0d;
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				Cons extent = (Cons) extents.Get(it.qjnJ);
				occupied += gqw7.f((IConvertible)(double?) extent.Cdr) - gqw7.f((IConvertible)(double?) extent.Car);
			}
			ArrangeChildren(parent, new fhpl(0d, 0d), radius, ordered, extents, wedge, occupied);
		}

		/// <summary>
		/// Sums the direct children's angular widths; policy 3 always, and policy 1 only for
		/// collapsed-subtree roots, also measures all descendants collected by Gq2w. The larger
		/// total plus margin must not exceed the wedge.
		/// </summary>
		private bool ChildrenFit(rAp6 parent, Cqsf children, double radius, NqCc extents, double wedge)
		{
			double required = ComputeChildExtents(parent, children, radius, extents, false);
			if (!ignoreDescendantExtents)
			{
				bool considerDescendants;
				if (alwaysConsiderDescendantExtents)
					considerDescendants = true;
				else if (hasCollapsedSubtrees)
					considerDescendants = collapsedSubtreeRoots.GetBool(parent);
				else
					considerDescendants = false;
				if (considerDescendants)
				{
					Gq2w placer = new Gq2w(this);
					Cqsf descendants = new Cqsf();
					placer.a(parent, descendants);
					NqCc descendantExtents = uhOT.WhOe(new object[graph.yAmf()]);
					double descendantRequired = ComputeChildExtents(parent, descendants, radius, descendantExtents, true);
					required = Math.Max(required, descendantRequired);
				}
			}
			return AddMargin(required) <= wedge;
		}

		/// <summary>
		/// Per-node ratio clamped to [0, 1] when a provider exists, otherwise 0.2 for every node.
		/// </summary>
		private double GetParentOverlapRatio(rAp6 node)
		{
			return hasParentOverlapRatios ? parentOverlapRatios.GetDouble(node) : defaultParentOverlapRatio;
		}

		/// <summary>
		/// For each child, the parent is temporarily moved so the child lies straight in the 3π/2
		/// direction at the distance it would have, then its angular extent is measured by Gq2w.
		/// Example: radius 40, child half-size 10, ratio 0.2 gives 40 + 8 = 48. Returns the summed
		/// widths and stores each extent shifted by HalfPi.
		/// </summary>
		private double ComputeChildExtents(rAp6 parent, Cqsf children, double radius, NqCc extents, bool descendants)
		{
			Gq2w placer = new Gq2w(this);
			double total = 0d;
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				fhpl childCenter = graph.JjK9(child);
				double halfSize = Math.Min(graph.rjam(child), graph.Cjap(child)) / 2d;
				double distance = radius + halfSize * (1d - GetParentOverlapRatio(child));
				// This moves the parent as a side effect; callers place the parent again
				// afterwards.
				graph.djKu(parent, childCenter.rhp3 - distance * Math.Cos(ThreeHalfPi), childCenter.LhpO - distance * Math.Sin(ThreeHalfPi));
				double reference = HalfPi;
				Cons extent = descendants ? placer.a(parent, child, reference, false) : placer.b(child, parent, reference);
				total += gqw7.f((IConvertible)(double?) extent.Cdr) - gqw7.f((IConvertible)(double?) extent.Car);
				double from = nhpx.JhpX(gqw7.f((IConvertible)(double?) extent.Car), reference);
				double to = nhpx.JhpX(gqw7.f((IConvertible)(double?) extent.Cdr), reference);
				extents.Set(child, new Cons((object) from, (object) to));
			}
			return total;
		}

		/// <summary>
		/// Resizes the parent to a square of side 2 × radius at center, offsets each child to its
		/// distance, then lets Gq2w turn each one to its angle.
		/// </summary>
		private void ArrangeChildren(rAp6 parent, fhpl center, double radius, rAp6[] orderedChildren, NqCc extents, double wedge, double occupied)
		{
			Gq2w placer = new Gq2w(this);
			graph.Mjem(parent, radius * 2d, radius * 2d);
			graph.djKu(parent, center);
			for (int index = 0; index < orderedChildren.Length; index++)
			{
				rAp6 child = orderedChildren[index];
				double halfSize = Math.Min(graph.rjam(child), graph.Cjap(child)) / 2d;
				double distance = radius + halfSize * (1d - GetParentOverlapRatio(child));
				nhpx offset = new nhpx(new fhpl(center.rhp3 + distance * Math.Cos(ThreeHalfPi), center.LhpO + distance * Math.Sin(ThreeHalfPi)), graph.JjK9(child));
				placer.a(child, offset);
				nodeAngles.SetDouble(child, ThreeHalfPi);
			}

			// Leftover wedge is split into n+1 equal gaps. Example: wedge π, occupied π/2, 3
			// children gives gaps of π/8.
			double gap = (wedge - occupied) / (orderedChildren.Length + 1);
			double start = gap;
			// For non-top-level parents the inner gaps are capped and the surplus is split between
			// both ends so the group stays centered. Example with 3 children, gap g and cap c:
			// both end gaps become 2g − c and the inner ones c.
			if (hierarchy.MYUt(parent) != null)
			{
				double maxGap = ih1s.kh1w(5d);
				if (gap > maxGap)
				{
					double surplus = (orderedChildren.Length - 1) * (gap - maxGap);
					start += surplus / 2d;
					gap = maxGap;
				}
			}

			// The parent's angle is still 3π/2 from PlaceSubtree here, so children spread
			// symmetrically around that direction.
			double angle = nodeAngles.GetDouble(parent) - wedge / 2d + start;
			for (int index = 0; index < orderedChildren.Length; index++)
			{
				rAp6 child = orderedChildren[index];
				Cons extent = (Cons) extents.Get(child);
				double from = gqw7.f((IConvertible)(double?) extent.Car);
				double width = gqw7.f((IConvertible)(double?) extent.Cdr) - from;
				placer.a(child, angle - from, labelingEnabled);
				angle += width + gap;
			}
		}

		/// <summary>
		/// Same arrangement for collapsed subtrees but around the parent's current center, in the
		/// given order, with uncapped gaps and Gq2w.b.
		/// </summary>
		private void ArrangeCollapsedChildren(rAp6 parent, double radius, Cqsf children, NqCc extents, double occupied)
		{
			Gq2w placer = new Gq2w(this);
			fhpl center = graph.JjK9(parent);
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				double halfSize = Math.Min(graph.rjam(child), graph.Cjap(child)) / 2d;
				double distance = radius + halfSize * (1d - GetParentOverlapRatio(child));
				nhpx offset = new nhpx(new fhpl(center.rhp3 + distance * Math.Cos(ThreeHalfPi), center.LhpO + distance * Math.Sin(ThreeHalfPi)), graph.JjK9(child));
				placer.a(child, offset);
				nodeAngles.SetDouble(child, ThreeHalfPi);
			}

			double wedge = hierarchy.MYUt(parent) == null ? wedgeInRad : Math.PI;
			double gap = (wedge - occupied) / (children.Count + 1);
			double angle = nodeAngles.GetDouble(parent) - wedge / 2d + gap;
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				Cons extent = (Cons) extents.Get(child);
				double from = gqw7.f((IConvertible)(double?) extent.Car);
				double width = gqw7.f((IConvertible)(double?) extent.Cdr) - from;
				placer.b(parent, child, angle - from, labelingEnabled);
				angle += width + gap;
			}
		}

		/// <summary>
		/// Starts at the origin with the root's wedge centered on 3π/2.
		/// </summary>
		private void PlaceRadiallyFromRoot(rAp6 root)
		{
			double x = 0d;
			double y = 0d;
			double startAngle = ThreeHalfPi - wedgeInRad / 2d;
			PlaceRadially(root, x, y, startAngle, true);
		}

		/// <summary>
		/// angle is the start of the node's wedge. Each child gets a slice proportional to its
		/// share of the node's subtree size, sits on the slice's middle ray at GetChildDistance,
		/// and receives its own π wedge centered on that ray. Example: share 2 of 6 in a π wedge
		/// gives a π/3 slice with its ray at start + π/6.
		/// </summary>
		private void PlaceRadially(rAp6 node, double x, double y, double angle, bool isRoot)
		{
			double wedge = isRoot ? wedgeInRad : Math.PI;
			nodeAngles.SetDouble(node, nhpx.JhpX(angle, wedge / 2d));
			bool leaf = IsLeaf(node);
			if (!leaf)
			{
				if (hasCollapsedSubtrees && collapsedSubtreeRoots.GetBool(node))
				{
					PlaceCollapsedRadially(node, x, y, angle, isRoot);
				}
				else
				{
					double total = subtreeSizes.GetDouble(node);
					Cqsf children = hierarchy.aYUs(node);
					rAp6[] ordered = new rAp6[children.Count];
					for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
					{
						rAp6 child = it.qjnJ;
						ordered[childOrder.GetInt(child)] = child;
					}
					for (int index = 0; index < ordered.Length; index++)
					{
						rAp6 child = ordered[index];
						double share = subtreeSizes.GetDouble(child);
						angle += share / total * wedge / 2d;
						double childX = x + GetChildDistance(node, child) * Math.Cos(angle);
						double childY = y + GetChildDistance(node, child) * Math.Sin(angle);
						PlaceRadially(child, childX, childY, angle - HalfPi, false);
						angle += share / total * wedge / 2d;
					}
				}
			}
			// Groups are resized from radii; leaves keep their size and are only moved.
			double size = radii.GetDouble(node) * 2d;
			if (!leaf)
				graph.Mjem(node, size, size);
			graph.djKu(node, x, y);
		}

		/// <summary>
		/// Treats all leaves of the collapsed subtree as rim children of the node and stacks every
		/// inner group on the node's center as concentric circles, from largest to smallest.
		/// </summary>
		private void PlaceCollapsedSubtree(rAp6 node)
		{
			if (IsLeaf(node))
				return;
			Cqsf leaves = new Cqsf();
			Cqsf groups = new Cqsf();
			CollectDescendants(node, groups, leaves);
			fhpl center = graph.JjK9(node);
			double radius = Math.Min(graph.rjam(node), graph.Cjap(node)) / 2d;
			NqCc extents = uhOT.chOk();
			for (gqJh it = leaves.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 leaf = it.qjnJ;
				nodeAngles.SetDouble(leaf, ThreeHalfPi);
				PlaceLabels(leaf);
			}
			double occupied = ComputeChildExtents(node, leaves, radius, extents, true);
			// ComputeChildExtents moved the node, so it is placed back at its recorded center.
			graph.djKu(node, center);
			ArrangeCollapsedChildren(node, radius, leaves, extents, occupied);
			groups.iqOg(new NodeSizeComparer(this));
			double minDifference = 5d;
			double previousSize = radius * 2d;
			for (gqJh it = groups.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 group = it.qjnJ;
				nodeAngles.SetDouble(group, ThreeHalfPi);
				double size = graph.Cjap(group);
				// Each group must be at least 5 smaller than the previous one, starting from the
				// node's diameter. Example: diameter 100, group 98 becomes 95, then a group of 94
				// becomes 90. The second test stops sizes from dropping to zero or below.
				if (previousSize - size < minDifference && previousSize - minDifference > 0d)
				{
					size = previousSize - minDifference;
					graph.Mjem(group, size, size);
				}
				graph.djKu(group, center);
				previousSize = size;
			}
		}

		/// <summary>
		/// Inner groups are centered on the node. Groups whose rounded subtree size repeats are
		/// shrunk by 0.3^count of their size. Example: the second group with the same key keeps
		/// 91%. Leaves get slices of the node's wedge as in PlaceRadially.
		/// </summary>
		private void PlaceCollapsedRadially(rAp6 node, double x, double y, double angle, bool isRoot)
		{
			double wedge = isRoot ? wedgeInRad : Math.PI;
			Cqsf groups = new Cqsf();
			Cqsf leaves = new Cqsf();
			CollectDescendants(node, groups, leaves);
			Bqwq sizeCounts = new Bqwq();
			int sizeKey = (int) gqw7.d(subtreeSizes.GetDouble(node));
			sizeCounts[sizeKey] = 1;
			for (gqJh it = groups.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 group = it.qjnJ;
				nodeAngles.SetDouble(group, nhpx.JhpX(angle, wedge / 2d));
				double size = radii.GetDouble(group) * 2d;
				sizeKey = (int) gqw7.d(subtreeSizes.GetDouble(group));
				int? key = sizeKey;
				if (sizeCounts.ContainsKey(key))
				{
					int count = gqw7.b((IConvertible) sizeCounts[key]) + 1;
					sizeCounts[key] = count;
					double shrink = Math.Pow(0.3, count) * size;
					size -= shrink;
				}
				else
				{
					sizeCounts[key] = 1;
				}
				graph.Mjem(group, size, size);
				graph.djKu(group, x, y);
			}

			double total = subtreeSizes.GetDouble(node);
			for (gqJh it = leaves.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 leaf = it.qjnJ;
				double share = subtreeSizes.GetDouble(leaf);
				angle += share / total * wedge / 2d;
				double childX = x + GetChildDistance(node, leaf) * Math.Cos(angle);
				double childY = y + GetChildDistance(node, leaf) * Math.Sin(angle);
				PlaceRadially(leaf, childX, childY, angle - HalfPi, false);
				angle += share / total * wedge / 2d;
			}
		}

		/// <summary>
		/// Collects descendants in pre-order by childOrder: groups into groups, leaves into leaves;
		/// the node itself is not added.
		/// </summary>
		private void CollectDescendants(rAp6 node, Cqsf groups, Cqsf leaves)
		{
			if (IsLeaf(node))
				return;
			Cqsf children = new Cqsf(hierarchy.aYUs(node));
			rAp6[] ordered = new rAp6[children.Count];
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 child = it.qjnJ;
				ordered[childOrder.GetInt(child)] = child;
			}
			for (int index = 0; index < ordered.Length; index++)
			{
				rAp6 child = ordered[index];
				if (!IsLeaf(child))
				{
					groups.Add(child);
					CollectDescendants(child, groups, leaves);
				}
				else
				{
					leaves.Add(child);
				}
			}
		}

		/// <summary>
		/// Parent radius plus the part of the child radius not allowed to overlap. Example: 50 + 10
		/// × (1 − 0.2) = 58.
		/// </summary>
		private double GetChildDistance(rAp6 parent, rAp6 child)
		{
			double ratio = GetParentOverlapRatio(child);
			double parentRadius = radii.GetDouble(parent);
			double childRadius = radii.GetDouble(child);
			return parentRadius + childRadius * (1d - ratio);
		}

		/// <summary>
		/// Sorts, then pulls every second element out and appends the pulled ones back in the order
		/// qqOh yields them. Example: sorted [1, 2, 3, 4, 5] keeps [1, 3, 5] in front with 2 and 4
		/// appended; index-- keeps the scan aligned after each removal.
		/// </summary>
		internal static void SortAlternating(IList<object> list, IComparer<object> comparer)
		{
			Eqfc.a(list, comparer);
			qqOh removed = new qqOh();
			bool take = false;
			for (int index = 0; index < list.Count; index++)
			{
				if (take)
				{
					removed.zqOU(mqf8.a<object>(list, index));
					index--;
				}
				take = !take;
			}
			while (!removed.kqOp())
			{
				list.Add(removed.WqO9());
			}
		}

		internal virtual void PlaceAllLabels()
		{
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				PlaceLabels(it.qjnJ);
			}
		}

		/// <summary>
		/// Leaves get labels fanned around their angle unless the policy is 2; groups always get
		/// stacked labels.
		/// </summary>
		private void PlaceLabels(rAp6 node)
		{
			gAYd[] labels = graph.Ej2R(node);
			if (IsLeaf(node) && nodeLabelingPolicy != 2)
				PlaceRayLikeLabels(node, labels);
			else
				PlaceStackedLabels(node, labels);
		}

		/// <summary>
		/// Stacks labels centered on the node along one direction. Total height is the sum of
		/// heights plus spacing between them. Example: heights 10 and 20 with spacing 4 give 34, so
		/// offsets start at -17.
		/// </summary>
		private void PlaceStackedLabels(rAp6 node, gAYd[] labels)
		{
			Lqf3 sortedLabels = new Lqf3((ICollection<object>) Mqfm.a((Array) labels));
			SortAlternating((IList<object>) sortedLabels, new LabelComparer());
			double stackHeight = -nodeLabelSpacing;
			for (int index = 0; index < labels.Length; index++)
			{
				stackHeight += labels[index].CjeS.Vj2V;
				stackHeight += nodeLabelSpacing;
			}
			double offset = -0.5 * stackHeight;
			bool alongParentDirection = nodeLabelingPolicy == 0 && hierarchy.MYUt(node) != null;
			double angle = alongParentDirection ? nodeAngles.GetDouble(node) + HalfPi : ThreeHalfPi;
			// Turning by π gives the angle a non-negative sine, so up has a non-positive y
			// component.
			if (Math.Sin(angle) < 0d)
				angle += Math.PI;
			nhpx up = new nhpx(-Math.Cos(angle), -Math.Sin(angle));
			fhpl center = graph.JjK9(node);
			for (int index = 0; index < sortedLabels.Count; index++)
			{
				gAYd label = (gAYd) sortedLabels[index];
				nhmK box = label.CjeS;
				double height = box.Vj2V;
				offset += 0.5 * height;
				nhpx shift = new nhpx(up);
				shift.EjfS(offset);
				fhpl boxCenter = center.ghpj(shift.X, shift.Y);
				box.UYve(up.X, up.Y);
				box.NYl1 = boxCenter;
				label.djeQ = label.hjez.GjEb(box, graph.yj2l(node));
				offset += 0.5 * height + nodeLabelSpacing;
			}
		}

		/// <summary>
		/// Fans labels around the node angle, centered on it: odd counts put one label on the
		/// angle, even counts straddle it by half a step. Example: 4 labels with step π/10 sit at
		/// −3π/20, −π/20, π/20, 3π/20.
		/// </summary>
		private void PlaceRayLikeLabels(rAp6 node, gAYd[] labels)
		{
			Lqf3 sortedLabels = new Lqf3((ICollection<object>) Mqfm.a((Array) labels));
			SortAlternating((IList<object>) sortedLabels, new RayLabelComparer());
			double step = GetLabelAngleStep(sortedLabels.Count);
			double angle = nodeAngles.GetDouble(node) - step * Math.Floor(labels.Length / 2d);
			if (labels.Length % 2 == 0)
				angle += step / 2d;
			// Labels start spacing beyond half the node's larger dimension and are pushed further
			// along the ray by the box's Aj2A.
			double distance = Math.Max(graph.rjam(node), graph.Cjap(node)) / 2d + nodeLabelSpacing;
			for (int index = 0; index < sortedLabels.Count; index++)
			{
				fhpl center = graph.JjK9(node);
				gAYd label = (gAYd) sortedLabels[index];
				nhmK box = label.CjeS;
				double dx = distance * Math.Cos(angle);
				double dy = distance * Math.Sin(angle);
				fhpl anchor = new fhpl(center.X + dx, center.Y + dy);
				nhpx up = nhpx.whpo(new nhpx(center, anchor));
				anchor = anchor.ghpj(label.CjeS.Aj2A * Math.Cos(angle), label.CjeS.Aj2A * Math.Sin(angle));
				up.EjfS(box.Vj2V / 2d);
				fhpl corner = anchor.ghpj(up.X, up.Y);
				up.tYvc();
				up.EjfS(-1d);
				nhmK orientedBox = new nhmK(corner, box.lj5o, up);
				label.djeQ = label.hjez.GjEb(orientedBox, graph.yj2l(node));
				angle += step;
			}
		}

		/// <summary>
		/// Up to 5 labels: π over twice an odd count, even counts raised by 1 (2 or 3 labels give
		/// π/6). Above 5: π over the count rounded up to even (6 gives π/6, 7 gives π/8). Zero
		/// gives 0, and a negative count throws.
		/// </summary>
		private static double GetLabelAngleStep(int labelCount)
		{
			if (labelCount < 0)
				throw new InvalidOperationException("There cannot be less than 0 labels for a node");
			if (labelCount == 0)
				return 0d;
			if (labelCount > 5)
			{
				int divisor = labelCount % 2 == 0 ? labelCount : labelCount + 1;
				return Math.PI / divisor;
			}
			int count = labelCount % 2 == 0 ? labelCount + 1 : labelCount;
			return Math.PI / (2d * count);
		}

		/// <summary>
		/// Marks only groups below the collapsed root; the root and all leaves stay unmarked.
		/// </summary>
		private void MarkCollapsedDescendants(rAp6 node)
		{
			if (IsLeaf(node))
				return;
			Cqsf children = hierarchy.aYUs(node);
			if (children == null)
				return;
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				MarkInnerGroups(it.qjnJ);
			}
		}

		private void MarkInnerGroups(rAp6 node)
		{
			if (IsLeaf(node))
				return;
			Cqsf children = hierarchy.aYUs(node);
			if (children == null || children.Count == 0)
				return;
			innerCollapsedGroups.SetBool(node, true);
			for (gqJh it = children.iqsw(); it.vj5N(); it.fj57())
			{
				MarkInnerGroups(it.qjnJ);
			}
		}

		/// <summary>
		/// Skips edges between a node and its direct parent. Abort is polled every 50 edges; once
		/// it reports stop, later edges get unbundled points and curve fitting is skipped.
		/// </summary>
		private void RouteEdges()
		{
			VlAI.blAz(graph, true);
			ComputeSidePoints();
			khli abortHandler = khli.shl7(graph);
			bool stop = abortHandler.nYq9();
			int checkInterval = 50;
			int countdown = checkInterval;
			IDataProvider descriptors = graph.ijb7(iq4j.Yq4Y);
			for (fqJR it = graph.Cjbp(); it.vj5N(); it.fj57())
			{
				zaldaNia.Algorithms.Edge edge = it.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				if (hierarchy.MYUt(source) == target || hierarchy.MYUt(target) == source)
					continue;
				ConfigureBundling(edge, descriptors);
				Lqf3 points = CollectPathPoints(source, target);
				if (countdown <= 0)
				{
					stop = abortHandler.nYq9();
					countdown = checkInterval;
				}
				countdown--;
				qqOh path = new qqOh();
				// Bundling needs a flagged descriptor and at least one point; otherwise the raw
				// points become the path.
				if (!stop && bundled && points.Count > 0)
				{
					Lqf3 bundledPoints = fA00.a(fA00.a(points, bundlingStrength), false);
					path.WqOY(bundledPoints);
				}
				else
				{
					path.WqOY(points);
				}
				graph.hjaE(edge, path);
			}
			// Uses the curveFitting value left by the last ConfigureBundling call.
			if (!stop && curveFitting)
			{
				vqSY curveFittingStage = new vqSY(null);
				curveFittingStage.sjaJ(4d);
				curveFittingStage.ApplyLayout(graph);
			}
		}

		/// <summary>
		/// A per-edge descriptor overrides the default one from EdgeBundling; border points are
		/// added when bundling or side points are on.
		/// </summary>
		private void ConfigureBundling(zaldaNia.Algorithms.Edge edge, IDataProvider descriptors)
		{
			Lq4h descriptor = edgeBundling.XjDU;
			if (descriptors != null)
			{
				Lq4h edgeDescriptor = (Lq4h) descriptors.Get(edge);
				if (edgeDescriptor != null)
					descriptor = edgeDescriptor;
			}
			bundled = descriptor.xjDG();
			curveFitting = descriptor.YjDY();
			useSidePoints = descriptor.GjDl();
			addBorderPoints = bundled || useSidePoints;
			if (bundled)
				bundlingStrength = edgeBundling.zjDp();
		}

		/// <summary>
		/// Builds the point list: the source end, path nodes climbing to the common ancestor, the
		/// ancestor, path nodes descending, then the target end. Inner collapsed groups are
		/// skipped. Example (bundled, no side points), s in A and t in B under R: s, A, A border
		/// toward R, R, B border toward R, B, t.
		/// </summary>
		private Lqf3 CollectPathPoints(rAp6 source, rAp6 target)
		{
			rAp6 commonAncestor = FindCommonAncestor(source, target);
			Lqf3 points = new Lqf3();
			bool addEndPoints = bundled || useSidePoints;
			// End points are left out for the root and when the end is itself the common ancestor.
			if (addEndPoints && source != GetRoot() && source != commonAncestor)
			{
				if (useSidePoints)
					points.Add(IsLeaf(source) ? firstSidePoints.Get(source) : firstSideBorderPoints.Get(source));
				else
					points.Add(graph.JjK9(source));
			}
			Cqsf pathNodes = CollectPathNodes(source, target, commonAncestor);
			bool ascending = source != commonAncestor;
			for (gqJh it = pathNodes.iqsw(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				if (node == commonAncestor)
				{
					ascending = false;
					points.Add(graph.JjK9(node));
				}
				else if (!hasCollapsedSubtrees || !innerCollapsedGroups.GetBool(node))
				{
					if (addBorderPoints && !ascending)
						points.Add(GetBorderPoint(node, hierarchy.MYUt(node)));
					if (useSidePoints)
						points.Add(ascending ? firstSidePoints.Get(node) : secondSidePoints.Get(node));
					else
						points.Add(graph.JjK9(node));
					if (addBorderPoints && ascending)
						points.Add(GetBorderPoint(node, hierarchy.MYUt(node)));
				}
			}
			if (addEndPoints && target != GetRoot() && target != commonAncestor)
			{
				if (useSidePoints)
					points.Add(IsLeaf(target) ? secondSidePoints.Get(target) : secondSideBorderPoints.Get(target));
				else
					points.Add(graph.JjK9(target));
			}
			return points;
		}

		/// <summary>
		/// Returns null for identical ends, the target or source when one is an ancestor of the
		/// other, else the first shared ancestor found walking up from the target.
		/// </summary>
		private rAp6 FindCommonAncestor(rAp6 source, rAp6 target)
		{
			if (target == source)
				return null;
			rAp6 current = source;
			Iqap ancestors = new Iqap();
			while (current != null)
			{
				current = hierarchy.MYUt(current);
				if (current == target)
					return target;
				ancestors.b(current);
			}
			current = target;
			while (current != null)
			{
				current = hierarchy.MYUt(current);
				if (current == source)
					return source;
				if (ancestors.c(current))
					return current;
			}
			return null;
		}

		private void ComputeSidePoints()
		{
			firstSidePoints = uhOT.WhOe(new object[graph.yAmf()]);
			secondSidePoints = uhOT.WhOe(new object[graph.yAmf()]);
			firstSideBorderPoints = uhOT.WhOe(new object[graph.yAmf()]);
			secondSideBorderPoints = uhOT.WhOe(new object[graph.yAmf()]);
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				bool leaf = IsLeaf(node);
				firstSidePoints.Set(node, GetSidePoint(node, true, leaf));
				secondSidePoints.Set(node, GetSidePoint(node, false, leaf));
				if (!leaf)
				{
					firstSideBorderPoints.Set(node, GetSidePoint(node, true, true));
					secondSideBorderPoints.Set(node, GetSidePoint(node, false, true));
				}
			}
		}

		/// <summary>
		/// Plain side points lie a quarter width from the center, a quarter turn left or right of
		/// the node angle. Border points lie at half width, turned by π plus the angle toward the
		/// parent's same-side point; top-level nodes return their center.
		/// </summary>
		private fhpl GetSidePoint(rAp6 node, bool firstSide, bool onBorder)
		{
			rAp6 parent = hierarchy.MYUt(node);
			fhpl center = graph.JjK9(node);
			if (onBorder && parent == null)
				return center;
			double halfWidth = graph.rjam(node) / 2d;
			double angle;
			if (onBorder)
			{
				angle = Math.PI + nodeAngles.GetDouble(node) + CalculateAngle(center, graph.JjK9(parent), GetSidePoint(parent, firstSide, false));
				return center.ghpj(halfWidth * Math.Cos(angle), halfWidth * Math.Sin(angle));
			}
			angle = nodeAngles.GetDouble(node);
			if (firstSide)
				angle += HalfPi;
			else
				angle -= HalfPi;
			return center.ghpj(0.5 * halfWidth * Math.Cos(angle), 0.5 * halfWidth * Math.Sin(angle));
		}

		/// <summary>
		/// Orders nodes from the source's parent upward, then the common ancestor, then downward to
		/// the target's parent; the ends themselves are excluded.
		/// </summary>
		private Cqsf CollectPathNodes(rAp6 source, rAp6 target, rAp6 commonAncestor)
		{
			Cqsf nodes = new Cqsf();
			if (commonAncestor == null)
			{
				bool sourceIsTopLevel = hierarchy.MYUt(source) == null;
				bool targetIsTopLevel = hierarchy.MYUt(target) == null;
				if (sourceIsTopLevel && targetIsTopLevel)
					return nodes;
				if (sourceIsTopLevel)
				{
					AddAncestorsReversed(nodes, hierarchy.MYUt(target), source);
					return nodes;
				}
				if (targetIsTopLevel)
				{
					AddAncestors(nodes, hierarchy.MYUt(source), target);
					return nodes;
				}
			}
			if (commonAncestor == source)
			{
				AddAncestorsReversed(nodes, hierarchy.MYUt(target), source);
				return nodes;
			}
			if (commonAncestor == target)
			{
				AddAncestors(nodes, hierarchy.MYUt(source), target);
				return nodes;
			}
			AddAncestors(nodes, hierarchy.MYUt(source), commonAncestor);
			nodes.Add(commonAncestor);
			AddAncestorsReversed(nodes, hierarchy.MYUt(target), commonAncestor);
			return nodes;
		}

		/// <summary>
		/// Nearest ancestor first; stops before stop, and skips inner collapsed groups while
		/// continuing the walk.
		/// </summary>
		private void AddAncestors(Cqsf nodes, rAp6 node, rAp6 stop)
		{
			if (node == null || node.Equals(stop))
				return;
			if (!hasCollapsedSubtrees || !innerCollapsedGroups.GetBool(node))
				nodes.Add(node);
			AddAncestors(nodes, hierarchy.MYUt(node), stop);
		}

		/// <summary>
		/// Recurses before adding, so nodes come out from the top down, which puts the target side
		/// in travel order.
		/// </summary>
		private void AddAncestorsReversed(Cqsf nodes, rAp6 node, rAp6 stop)
		{
			if (node == null || node.Equals(stop))
				return;
			AddAncestorsReversed(nodes, hierarchy.MYUt(node), stop);
			if (!hasCollapsedSubtrees || !innerCollapsedGroups.GetBool(node))
				nodes.Add(node);
		}

		/// <summary>
		/// The virtual root must be removed while the hierarchy still exists, because GetRoot reads
		/// it; grouping data is restored afterwards and the graph reference is dropped.
		/// </summary>
		private void Cleanup()
		{
			if (childOrder != null)
				graph.Djb6(childOrder);
			if (virtualRootInserted)
			{
				graph.ejbq(GetRoot());
				virtualRootInserted = false;
			}
			hierarchy.TjeK();
			if (dataProvidersReplaced)
			{
				RestoreGroupingData();
				dataProvidersReplaced = false;
			}
			graph = null;
		}

		/// <summary>
		/// The first top-level node, which after InsertVirtualRoot is the virtual root.
		/// </summary>
		private rAp6 GetRoot()
		{
			return hierarchy.aYUs(hierarchy.kYUL).CqsZ();
		}

		/// <summary>
		/// Moves half the node's width from its center toward the other center. Coinciding centers
		/// give a distance of 0, which makes the coordinates NaN.
		/// </summary>
		private fhpl GetBorderPoint(rAp6 node, rAp6 towards)
		{
			fhpl nodeCenter = graph.JjK9(node);
			fhpl otherCenter = graph.JjK9(towards);
			double distance = nodeCenter.XhpR(otherCenter);
			double dx = (otherCenter.X - nodeCenter.X) / distance;
			double dy = (otherCenter.Y - nodeCenter.Y) / distance;
			double halfWidth = graph.rjam(node) / 2d;
			dx *= halfWidth;
			dy *= halfWidth;
			return new fhpl(nodeCenter.X + dx, nodeCenter.Y + dy);
		}

		/// <summary>
		/// 1 measures descendants only for collapsed roots, 0 never, 3 always.
		/// </summary>
		private void ConfigureGroupSizing()
		{
			switch (groupSizingPolicy)
			{
				case 1:
					ignoreDescendantExtents = false;
					alwaysConsiderDescendantExtents = false;
					return;
				case 0:
					ignoreDescendantExtents = true;
					alwaysConsiderDescendantExtents = false;
					return;
				case 3:
					ignoreDescendantExtents = false;
					alwaysConsiderDescendantExtents = true;
					return;
				default:
					throw new InvalidOperationException("Invalid group sizing policy");
			}
		}

		/// <summary>
		/// Ratios are clamped to [0, 1], e.g. 1.4 becomes 1 and -0.2 becomes 0; without a provider
		/// every node gets 0.2.
		/// </summary>
		private void InitParentOverlapRatios()
		{
			IDataProvider provider = graph.ijb7(ParentOverlapRatioDpKey);
			if (provider == null)
			{
				defaultParentOverlapRatio = 0.2;
				hasParentOverlapRatios = false;
				return;
			}
			hasParentOverlapRatios = true;
			parentOverlapRatios = uhOT.chOk();
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				double ratio = provider.GetDouble(node);
				ratio = Math.Max(0d, Math.Min(ratio, 1d));
				parentOverlapRatios.SetDouble(node, ratio);
			}
		}

		/// <summary>
		/// Backs up only the keys that have providers; RestoreGroupingData removes the others.
		/// </summary>
		private void BackupGroupingData()
		{
			IDataProvider parentIdProvider = graph.ijb7(LlQv.ilQE);
			IDataProvider groupFlagProvider = graph.ijb7(LlQv.KlQe);
			IDataProvider nodeIdProvider = graph.ijb7(LlQv.QlQB);
			bool hasParentIds = parentIdProvider != null;
			bool hasGroupFlags = groupFlagProvider != null;
			bool hasNodeIds = nodeIdProvider != null;
			backupParentIds = hasParentIds ? uhOT.chOk() : null;
			backupGroupFlags = hasGroupFlags ? uhOT.chOk() : null;
			backupNodeIds = hasNodeIds ? uhOT.chOk() : null;
			for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
			{
				rAp6 node = it.qjnJ;
				if (hasParentIds)
					backupParentIds.Set(node, parentIdProvider.Get(node));
				if (hasGroupFlags)
					backupGroupFlags.SetBool(node, groupFlagProvider.GetBool(node));
				if (hasNodeIds)
					backupNodeIds.Set(node, nodeIdProvider.Get(node));
			}
		}

		private void RestoreGroupingData()
		{
			if (backupParentIds != null)
				graph.ujeh(LlQv.ilQE, backupParentIds);
			else
				graph.Ijbk(LlQv.ilQE);
			if (backupGroupFlags != null)
				graph.ujeh(LlQv.KlQe, backupGroupFlags);
			else
				graph.Ijbk(LlQv.KlQe);
			if (backupNodeIds != null)
				graph.ujeh(LlQv.QlQB, backupNodeIds);
			else
				graph.Ijbk(LlQv.QlQB);
		}

		/// <summary>
		/// Signed angle between origin→first and origin→second via atan2(cross, dot), in (−π, π].
		/// Example: origin (0,0), first (−50,0), second (0,−10) gives cross 500, dot 0, so π/2.
		/// </summary>
		internal static double CalculateAngle(fhpl origin, fhpl first, fhpl second)
		{
			double dx1 = origin.rhp3 - first.rhp3;
			double dy1 = origin.LhpO - first.LhpO;
			double dx2 = origin.rhp3 - second.rhp3;
			double dy2 = origin.LhpO - second.LhpO;
			double dot = dx1 * dx2 + dy1 * dy2;
			return Math.Atan2(dx1 * dy2 - dy1 * dx2, dot);
		}

		/// <summary>
		/// Leaves are depth 0, and a group is one more than its deepest child; it is recomputed on
		/// every call.
		/// </summary>
		internal virtual int GetDepth(rAp6 node)
		{
			if (IsLeaf(node))
				return 0;
			int depth = 0;
			for (gqJh it = hierarchy.aYUs(node).iqsw(); it.vj5N(); it.fj57())
			{
				depth = Math.Max(depth, GetDepth(it.qjnJ));
			}
			return depth + 1;
		}

		/// <summary>
		/// Follows the first child until IsLeaf holds; null gives null.
		/// </summary>
		internal rAp6 GetFirstLeaf(rAp6 node)
		{
			if (node == null)
				return null;
			while (!IsLeaf(node))
				node = hierarchy.aYUs(node).CqsZ();
			return node;
		}

		/// <summary>
		/// A node counts as a leaf when either hierarchy.vYUD or hierarchy.gYU8 is false for it.
		/// </summary>
		internal bool IsLeaf(rAp6 node)
		{
			return !hierarchy.vYUD(node) || !hierarchy.gYU8(node);
		}

		/// <summary>
		/// Per-node flag read in InitCollapsedSubtrees; its presence alone turns on collapsed
		/// handling.
		/// </summary>
		[NotNull]public static readonly ThhK<bool> CollapsedSubtreeRootsDpKey = new ThhK<bool>(typeof(CactusGroupLayout),
			"CactusGroupLayout", "CollapsedSubtreeRootsDpKey");

		[NotNull]public static readonly ThhK<double> ParentOverlapRatioDpKey = new ThhK<double>(typeof(CactusGroupLayout),
			"CactusGroupLayout", "ParentOverlapRatioDpKey");

		/// <summary>
		/// Looked up per graph with graph.aApH as the key.
		/// </summary>
		[NotNull]internal static readonly mhh5<IComparer<object>> NodeComparerDpKey = new mhh5<IComparer<object>>(typeof(CactusGroupLayout),
			"CactusGroupLayout", "NodeComparerDpKey");

		/// <summary>
		/// Compares the smaller dimensions with arguments swapped, reversing the order uA6H gives.
		/// </summary>
		private sealed class NodeSizeComparer : IComparer<object>
		{
			private readonly CactusGroupLayout layout;

			public NodeSizeComparer(CactusGroupLayout layout)
			{
				this.layout = layout;
			}

			public int Compare(object o1, object o2)
			{
				rAp6 node1 = (rAp6) o1;
				rAp6 node2 = (rAp6) o2;
				double size1 = Math.Min(layout.graph.rjam(node1), layout.graph.Cjap(node1));
				return aA0I.uA6H(Math.Min(layout.graph.rjam(node2), layout.graph.Cjap(node2)), size1);
			}
		}

		private sealed class LabelComparer : IComparer<object>
		{
			public int Compare(object o1, object o2)
			{
				nhmK box1 = ((gAYd) o1).CjeS;
				nhmK box2 = ((gAYd) o2).CjeS;
				return aA0I.uA6H(box1.Aj2A, box2.Aj2A);
			}
		}

		private sealed class RayLabelComparer : IComparer<object>
		{
			public int Compare(object o1, object o2)
			{
				nhmK box1 = ((gAYd) o1).CjeS;
				nhmK box2 = ((gAYd) o2).CjeS;
				return aA0I.uA6H(box1.Aj2A, box2.Aj2A);
			}
		}

		/// <summary>
		/// Orders children by angle around the parent, measured from the direction opposite
		/// referenceAngle. Groups sharing the parent's center are replaced by their first leaf to
		/// get a usable direction.
		/// </summary>
		private class ParameterComparator : IComparer<object>
		{
			private readonly LqyC graph;
			private readonly rAp6 parent;
			private readonly double referenceAngle;
			private readonly CactusGroupLayout layout;

			internal ParameterComparator(CactusGroupLayout layout, rAp6 parent, double referenceAngle, LqyC graph)
			{
				this.layout = layout;
				this.graph = graph;
				this.parent = parent;
				this.referenceAngle = referenceAngle;
			}

			public virtual int Compare(object o1, object o2)
			{
				rAp6 node1 = (rAp6) o1;
				rAp6 node2 = (rAp6) o2;
				nhpx direction = new nhpx(-Math.Cos(referenceAngle), -Math.Sin(referenceAngle));
				fhpl parentCenter = graph.JjK9(parent);
				if (layout.HaveSameCenter(node1, parent) && !layout.IsLeaf(node1))
				{
					node1 = layout.GetFirstLeaf(node1);
				}
				fhpl center1 = graph.JjK9(node1);
				if (layout.HaveSameCenter(node2, parent) && !layout.IsLeaf(node2))
				{
					node2 = layout.GetFirstLeaf(node2);
				}
				fhpl center2 = graph.JjK9(node2);
				fhpl target = parentCenter.ghpj(direction.X, direction.Y);
				double angle1 = NormalizeAngle(CalculateAngle(parentCenter, target, center1));
				double angle2 = NormalizeAngle(CalculateAngle(parentCenter, target, center2));
				return aA0I.uA6H(angle1, angle2);
			}
		}

		/// <summary>
		/// Orders by normalized subtree size, then by depth; it reads the layout's subtreeSizes, so
		/// it works only during a run.
		/// </summary>
		private class TypComparer : IComparer<object>
		{
			private readonly CactusGroupLayout parent;

			internal TypComparer(CactusGroupLayout parent)
			{
				this.parent = parent;
			}

			public virtual int Compare(object firstChild, object secondChild)
			{
				rAp6 subtreeOneRoot = (rAp6) firstChild;
				rAp6 subtreeTwoRoot = (rAp6) secondChild;
				var result = aA0I.uA6H(parent.subtreeSizes.GetDouble(subtreeOneRoot), parent.subtreeSizes.GetDouble(subtreeTwoRoot));
				if (result == 0)
				{
					result = aA0I.a(parent.GetDepth(subtreeOneRoot), parent.GetDepth(subtreeTwoRoot));
				}
				return result;
			}
		}
	}
}
