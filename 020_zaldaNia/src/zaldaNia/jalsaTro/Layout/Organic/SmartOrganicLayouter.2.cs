/*
 * Arranges a layout graph organically while honoring an optional node subset, per-group modes that
 * fix a group's contents or bounds, node labels, clustering and overlap removal. DoLayoutCore
 * wraps the run: it marks movable nodes and edges, optionally contracts clusters into temporary
 * group nodes, adjusts component spacing and the parallel-edge and self-loop data, calls
 * base.DoLayoutCore, and undoes its own additions in a finally block. DoLayout does the
 * arrangement: it derives the group node mode, enlarges nodes for labels, runs a component
 * layouter, then an organic or subset layouter within the time budget, then an overlap step, and
 * finally restores the subset, group data and node sizes. The nested providers and group bounds
 * calculators supply the scope and bounds decisions to those stages.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Organic layouter that supports node subsets, group node modes, node labels
	/// and overlap removal.
	/// </summary>
	public class SmartOrganicLayouter : OrganicLayouterBase
	{
		private const double QualityThreshold = 0.1;

		private const short GroupModeNormal = 1;

		private const short GroupModeFixContents = 2;

		private const short GroupModeFixBounds = 3;

		private const double LabelEpsilon = 1E-05;

		/// <summary>
		/// Set by StartTimer from DoubleUtil.d() at the start of DoLayout; IsTimeExceeded measures
		/// against it, so it only has meaning during a DoLayout run.
		/// </summary>
		private long startTime;

		/// <summary>
		/// Key for the node subset, read per node through GetBool. It is the same object as
		/// OrganicLayouter3.SphereOfActionNodesDpKey, so data under either key is seen by both.
		/// </summary>
		public static readonly object NodeSubsetDpKey = OrganicLayouter3.SphereOfActionNodesDpKey;

		/// <summary>
		/// Per-node values under this key are compared by reference with GroupNodeModeNormal,
		/// GroupNodeModeFixBounds and GroupNodeModeFixContents, so a provider must return these
		/// very instances; a null value counts as normal.
		/// </summary>
		public static readonly object GroupNodeModeDpKey = "y.layout.organic.SmartOrganicLayouter.GROUP_NODE_MODE_DATA";

		public static readonly object GroupNodeModeNormal = "GROUP_NODE_MODE_NORMAL";

		public static readonly object GroupNodeModeFixBounds = "GROUP_NODE_MODE_FIX_BOUNDS";

		public static readonly object GroupNodeModeFixContents = "GROUP_NODE_MODE_FIX_CONTENTS";

		/// <summary>
		/// Same object as OrganicLayouter3.PreferredEdgeLengthDpKey.
		/// </summary>
		public static readonly object PreferredEdgeLengthDpKey = OrganicLayouter3.PreferredEdgeLengthDpKey;

		/// <summary>
		/// Default 0.6. Only values above 0.1 let the organic step run in DoLayout; the ratio also
		/// scales the rounds, the time share (maximumDuration × ratio × 0.8) and the temperature
		/// settings.
		/// </summary>
		private double qualityTimeRatio = 0.6;

		/// <summary>
		/// Budget that IsTimeExceeded compares the elapsed value against; default 30000.
		/// </summary>
		private long maximumDuration = 30000L;

		/// <summary>
		/// Stored ScopeMode value. 0 ignores the subset, and only 0 lets CreateComponentLayouter
		/// return a layouter; 1 makes nodes near the subset movable as well in MarkMovableElements;
		/// any other value makes exactly the subset movable.
		/// </summary>
		private sbyte scope;

		private double compactness = 0.5;

		private double groupNodeCompactness = 0.4;

		/// <summary>
		/// Default 40; the constructor also copies it into preferredMinimalNodeDistance.
		/// </summary>
		private double preferredEdgeLength = 40;

		/// <summary>
		/// Copied once from preferredEdgeLength in the constructor and not updated when
		/// PreferredEdgeLength changes later; CreateOverlapRemover passes it to the la instance.
		/// </summary>
		private double preferredMinimalNodeDistance;

		private bool nodeSizeAware;

		private bool deterministic;

		/// <summary>
		/// Lower bound for component spacing in ApplyComponentSpacing and the distance given to the
		/// shuffle and OrganicLayouter2 overlap steps in DoLayout.
		/// </summary>
		private double minimalNodeDistance;

		private bool nodeOverlapsAllowed;

		/// <summary>
		/// Per-run state: 1 normal, 2 when PrepareGroupNodeModes finds selected fix-contents
		/// groups, 3 when it finds any fix-bounds group. ClearGroupNodeModes sets it back to 1, so
		/// IsNodeMovable, IsNodeSizeFixed and IsComplexLayoutRequired only see the derived mode
		/// while DoLayout runs.
		/// </summary>
		private short groupNodeMode = 1;

		private bool smartComponentLayout;

		/// <summary>
		/// Spacing read in ApplyComponentSpacing and written back by RestoreComponentSpacing; the
		/// two must be called as a pair on the same layouter or a stale value is restored.
		/// </summary>
		private double savedComponentSpacing;

		private zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator groupBoundsCalculator;

		private bool clusterNodes;

		/// <summary>
		/// Its Configure, ApplyInnerConstraints and ApplyOuterConstraints calls bracket the organic
		/// step; any value other than OutputRestriction.None forces the OrganicLayouter path.
		/// </summary>
		private OutputRestriction arrangement;

		/// <summary>
		/// When set, CreateOrganicLayouter multiplies a force-model value by 10, uses a different
		/// schedule and adds the module from CreateOverlapRemover; in normal group mode
		/// IsComplexLayoutRequired returns this flag.
		/// </summary>
		private bool nodeEdgeOverlapAvoided;

		private double clusteringQuality = 0.5d;

		/// <summary>
		/// Holds each node's size from before EnlargeNodesForLabels; it exists only until
		/// RestoreNodeSizes releases it, so ConsiderNodeLabels must not change between the two
		/// calls.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.INodeMap savedNodeSizes;

		/// <summary>
		/// Gets or sets a hint about the quality of clustering in case clustering is enabled, i.e., if <see cref="ClusterNodes" /> is <code>true</code>.
		/// The value has to be between 0 (low quality) and 1 (high quality).
		/// </summary>
		public virtual double ClusteringQuality
		{
			get
			{
				return clusteringQuality;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw (new ArgumentException("Quality must be within [0,1]"));
				}
				clusteringQuality = value;
			}
		}

		/// <summary>
		/// When false, ConfigureSubsetLayouter replaces the compactness-derived group compactness
		/// with GroupNodeCompactness.
		/// </summary>
		private bool automaticGroupNodeCompaction = true;

		/// <summary>
		/// Read by both EnlargeNodesForLabels and RestoreNodeSizes, and also makes the subset
		/// layouter obey node sizes.
		/// </summary>
		private bool considerNodeLabels;

		/// <summary>
		/// Gets or sets the compactness of group nodes, a value in [0,1].
		/// </summary>
		public virtual double GroupNodeCompactness
		{
			get
			{
				return groupNodeCompactness;
			}
			set
			{
				if (!(value >= 0 && value <= 1))
				{
					throw (new ArgumentException(value + " not in [0,1]"));
				}
				groupNodeCompactness = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the group node compactness is chosen automatically.
		/// </summary>
		public virtual bool AutomaticGroupNodeCompactionEnabled
		{
			get
			{
				return automaticGroupNodeCompaction;
			}
			set
			{
				automaticGroupNodeCompaction = value;
			}
		}
		
		/// <summary>
		/// Indicates whether node clustering should be performed or not.
		/// </summary>
		/// <value>Indicates whether node clustering should be performed or not.</value>
		public virtual bool ClusterNodes
		{
			get
			{
				return clusterNodes;
			}
			set
			{
				clusterNodes = value;
			}
		}
		/// <summary>
		/// Gets or sets whether node labels are taken into account by temporarily
		/// enlarging each node so that it covers its labels. By default this property is disabled.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				return considerNodeLabels;
			}
			set
			{
				considerNodeLabels = value;
			}
		}
		/// <summary>
		/// Creates a new instance with default settings.
		/// </summary>
		public SmartOrganicLayouter()
		{
			// A later PreferredEdgeLength change leaves this copy at 40.
			preferredMinimalNodeDistance = preferredEdgeLength;
			groupBoundsCalculator = new zaldaNia.jalsaTro.Layout.Grouping.oiaphjfalpsspnriicqmtinbkdgmgstc();
			// None keeps the simple subset path available by default.
			arrangement = OutputRestriction.None;
			loqrqqahfkitdn = false;
			((SelfLoopLayouter)(object)this.fagpdhfrjntodcac).LoopStyle = EdgeStyle.Rounded;
		}
		
		/// <summary>
		/// Indicates whether node size should be considered or not.
		/// </summary>
		public virtual bool NodeSizeAware
		{
			get
			{
				return nodeSizeAware;
			}
			set
			{
				nodeSizeAware = value;
			}
		}
		/// <summary>
		/// Indicates whether the result should be unique or not.
		/// </summary>
		public virtual bool Deterministic
		{
			get
			{
				return deterministic;
			}
			set
			{
				deterministic = value;
			}
		}
		/// <summary>
		/// Specifies the minimal distance between nodes.
		/// </summary>
		public virtual double MinimalNodeDistance
		{
			get
			{
				return minimalNodeDistance;
			}
			set
			{
				minimalNodeDistance = value;
			}
		}
		/// <summary>
		/// Specifies whether or not the algorithm may produce layouts containing node overlaps.
		/// </summary>
		public virtual bool NodeOverlapsAllowed
		{
			get
			{
				return nodeOverlapsAllowed;
			}
			set
			{
				nodeOverlapsAllowed = value;
			}
		}
		/// <summary>
		/// Gets or sets the calculator that determines the group bounds.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return groupBoundsCalculator;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				groupBoundsCalculator = value;
			}
		}
		/// <summary>
		/// Determines whether the layouter behaves smartly in the presence of several
		/// components or not.
		/// </summary>
		public virtual bool SmartComponentLayout
		{
			get
			{
				return smartComponentLayout;
			}
			set
			{
				smartComponentLayout = value;
			}
		}
		/// <summary>
		/// Gets or sets whether overlaps between nodes and edges are avoided.
		/// </summary>
		public virtual bool NodeEdgeOverlapAvoided
		{
			get
			{
				return nodeEdgeOverlapAvoided;
			}
			set
			{
				nodeEdgeOverlapAvoided = value;
			}
		}
		/// <summary>
		/// Sets specific layout algorithm options to conform with
		/// the minimal node distance specified by the user.
		/// </summary>
		protected virtual void ApplyComponentSpacing(LayoutGraph graph, GraphLayouter layouter)
		{
			// Saved before any change so RestoreComponentSpacing can put back the caller's value,
			// even though the final Math.Max may raise it.
			savedComponentSpacing = layouter.ComponentSpacing;
			if (smartComponentLayout)
			{
				if (scope == 0)
				{
					// Scope 0: only bit 0x20 of Style is cleared and the other bits stay.
					layouter.Style = (LayouterStyle)((int)layouter.Style & ~0x20);
				}
				else
				{
					// Otherwise Style is replaced outright: 0x20, plus 0x40 when overlaps are not
					// allowed, so 0x60 with the default nodeOverlapsAllowed of false.
					int style = 0x20;
					if (nodeOverlapsAllowed)
					{
						style += 0;
					}
					else
					{
						style += 0x40;
					}
					layouter.Style = (LayouterStyle)style;
					if (!nodeOverlapsAllowed)
					{
						layouter.ComponentSpacing = MinimalNodeDistance;
					}
					// With a subset, NonFixedNodeMarker goes under GivenComponentDpKey;
					// RestoreComponentSpacing removes it under the same conditions (smart layout,
					// scope not 0, subset present).
					zaldaNia.jalsaTro.Algorithms.IDataMapReader subset = graph.jhnrddgjtljrbas(NodeSubsetDpKey);
					if (subset != null)
					{
						graph.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.qfrihmtdocbqroflf.GivenComponentDpKey, new NonFixedNodeMarker(subset));
					}
				}
			}
			// Applies on every branch, so spacing never drops below minimalNodeDistance. Example:
			// spacing 20 with minimalNodeDistance 30 becomes 30; spacing 50 stays 50.
			layouter.ComponentSpacing = Math.Max(layouter.ComponentSpacing, minimalNodeDistance);
		}
		
		/// <summary>
		/// Registers the data needed by the layout stages, runs the layout and
		/// removes the data again.
		/// </summary>
		/// <param name="layoutGraph">The graph to be layouted.</param>
		public override void DoLayoutCore(LayoutGraph layoutGraph)
		{
			// Both maps come from the graph and are handed back through melbhjfaikshsg and
			// ffdasmrfprlscf in the finally block, whatever happens in between.
			zaldaNia.jalsaTro.Algorithms.IEdgeMap movableEdges = layoutGraph.oimdrdfneblet();
			zaldaNia.jalsaTro.Algorithms.INodeMap movableNodes = layoutGraph.offdnherdbpbh();
			// Fills the maps from the subset, group modes and scope before any stage runs; the
			// cluster contraction below reads and extends movableNodes.
			MarkMovableElements(layoutGraph, (zaldaNia.jalsaTro.Algorithms.IDataSetter) movableEdges, (zaldaNia.jalsaTro.Algorithms.IDataSetter) movableNodes, (int) Scope);
			GroupContractor groupContractor = null;
			GraphLayouter componentLayouter = null;
			zaldaNia.jalsaTro.Algorithms.IDataMapReader parallelEdgeScope = null;
			zaldaNia.jalsaTro.Algorithms.Util.DataProvider selfLoopFilter = null;
			// Contraction adds temporary group nodes and marks them movable in the same map;
			// Expand in the finally block removes them.
			if (clusterNodes)
			{
				groupContractor = new GroupContractor(this, layoutGraph);
				groupContractor.Contract(movableNodes);
			}
			// Only a GraphLayouter in the component stage gets its spacing adjusted, and only then
			// is it restored.
			if ((object)this.qfrihmtdocbqroflf is GraphLayouter)
			{
				componentLayouter = (GraphLayouter)(object)this.qfrihmtdocbqroflf;
				ApplyComponentSpacing(layoutGraph, componentLayouter);
			}
			// A scope already supplied under ParallelEdgeLayouter.ScopeDpKey is left alone;
			// otherwise the movable edges become the scope and parallelEdgeScope records that this
			// method must take the key off again.
			if ((object)this.rlpdihllklhbrsffkdec is ParallelEdgeLayouter && ParallelEdgeLayouterEnabled && layoutGraph.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.ParallelEdgeLayouter.ScopeDpKey) == null)
			{
				parallelEdgeScope = movableEdges;
				layoutGraph.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.ParallelEdgeLayouter.ScopeDpKey, movableEdges);
			}
			if ((object)this.fagpdhfrjntodcac is SelfLoopLayouter && SelfLoopLayouterEnabled)
			{
				zaldaNia.jalsaTro.Algorithms.IDataMapReader keepSelfLoops = layoutGraph.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.SelfLoopLayouter.KeepSelfLoopLayoutDpKey);
				if (keepSelfLoops == null)
				{
					// No keep data was given, so OuterEdgeFilter marks edges whose source is not
					// movable; selfLoopFilter records that this key was added here.
					selfLoopFilter = new OuterEdgeFilter(movableNodes);
					layoutGraph.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.SelfLoopLayouter.KeepSelfLoopLayoutDpKey, selfLoopFilter);
				}
			}
			// The cleanup undoes only what this method added, tracked by the non-null locals, so
			// data the caller placed under the same keys survives.
			try
			{
				base.DoLayoutCore(layoutGraph);
			}
			finally
			{
				if (componentLayouter != null)
				{
					RestoreComponentSpacing(layoutGraph, componentLayouter);
				}
				if (parallelEdgeScope != null)
				{
					layoutGraph.jnmkinoqrjhkagoqtf(zaldaNia.jalsaTro.Layout.ParallelEdgeLayouter.ScopeDpKey);
				}
				if (selfLoopFilter != null)
				{
					layoutGraph.jnmkinoqrjhkagoqtf(zaldaNia.jalsaTro.Layout.SelfLoopLayouter.KeepSelfLoopLayoutDpKey);
				}
				layoutGraph.melbhjfaikshsg(movableEdges);
				layoutGraph.ffdasmrfprlscf(movableNodes);
				// Reads clusterNodes again; it must not change during the run, because
				// groupContractor stays null when the flag was false at the start.
				if (clusterNodes)
				{
					groupContractor.Expand();
				}
			}
		}
		
		/// <summary>
		/// Restores specific layout algorithm options.
		/// </summary>
		protected virtual void RestoreComponentSpacing(LayoutGraph graph, GraphLayouter layouter)
		{
			// Same test as the registration in ApplyComponentSpacing, with the subset read again
			// at restore time.
			if (smartComponentLayout && scope != 0 && graph.jhnrddgjtljrbas(NodeSubsetDpKey) != null)
			{
				graph.jnmkinoqrjhkagoqtf(zaldaNia.jalsaTro.Layout.qfrihmtdocbqroflf.GivenComponentDpKey);
			}
			layouter.ComponentSpacing = savedComponentSpacing;
		}
		/// <summary>
		/// Returns the applicability of this algorithm.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			// Accepts any non-null graph.
			return graph != null;
		}

		/// <summary>
		/// Enlarges each node so that it covers its labels, keeping its center.
		/// The original sizes are stored for <see cref="RestoreNodeSizes" />.
		/// </summary>
		private void EnlargeNodesForLabels(LayoutGraph graph)
		{
			if (considerNodeLabels)
			{
				// Created here, filled with every node's previous size and released in
				// RestoreNodeSizes.
				savedNodeSizes = graph.offdnherdbpbh();
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss(); cursor.IsValid; cursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = cursor.Node;
					// Starts from the node's own box, so a node without labels still gets a box
					// that covers itself.
					zaldaNia.jalsaTro.Algorithms.Geometry.RectD bounds = graph.aiqrjaqhajtn(node);
					INodeLabelLayout[] labels = graph.omhlperbqhteiemejk(node);
					for (int index = 0; index < labels.Length; index++)
					{
						// Union returns the other box when one side is null.
						bounds = Union(bounds, labels[index].Box);
					}
					// The size is stored before the resize so RestoreNodeSizes can return to it.
					savedNodeSizes.Set(node, graph.dnkrasl(node));
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center = graph.llidgjmdj(node);
					// The half extent is the larger distance from the center to either edge of the
					// union box. A small epsilon is subtracted before Ceiling so a value like 30.0000001
					// still becomes 30. Example: center x 50 and union from 30 to 80 give max(20,
					// 30) = 30, so the width is 60.
					double halfWidth = Math.Ceiling(Math.Max(center.X - bounds.X, bounds.X + bounds.Width - center.X) - 1E-05);
					// Height follows the same rule as the width above.
					double halfHeight = Math.Ceiling(Math.Max(center.Y - bounds.Y, bounds.Y + bounds.Height - center.Y) - 1E-05);
					// Twice the half extent makes the box symmetric about the center, so it covers
					// the labels on the farther side too.
					graph.ngffehq(node, 2d * halfWidth, 2d * halfHeight);
					// The center read before resizing is set again, so the enlarged box stays
					// centered where the node was.
					graph.qdmskahie(node, center);
				}
			}
		}

		/// <summary>
		/// Restores the node sizes stored by <see cref="EnlargeNodesForLabels" />, keeping the node centers.
		/// </summary>
		private void RestoreNodeSizes(LayoutGraph graph)
		{
			if (considerNodeLabels)
			{
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss(); cursor.IsValid; cursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = cursor.Node;
					zaldaNia.jalsaTro.Algorithms.Geometry.Point2D center = graph.llidgjmdj(node);
					// The stored size is applied around the node's current center, which the
					// layout may have moved, so the computed position is kept.
					graph.ngffehq(node, (zaldaNia.jalsaTro.Algorithms.Geometry.Size2D)savedNodeSizes.Get(node));
					graph.qdmskahie(node, center);
				}
				// Releases the map created in EnlargeNodesForLabels.
				graph.ffdasmrfprlscf(savedNodeSizes);
			}
		}

		/// <summary>
		/// Returns the smallest rectangle covering both inputs; if one is null the other is
		/// returned, and two nulls give null. Example: (0,0,10,10) and (5,-5,10,10) span x 0..15
		/// and y -5..10, giving (0,-5,15,15).
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.Geometry.RectD Union(zaldaNia.jalsaTro.Algorithms.Geometry.RectD first, zaldaNia.jalsaTro.Algorithms.Geometry.RectD second)
		{
			if (first != null && second != null)
			{
				double minX = Math.Min(first.X, second.X);
				double maxX = Math.Max(first.X + first.Width, second.X + second.Width);
				double minY = Math.Min(first.Y, second.Y);
				double maxY = Math.Max(first.Y + first.Height, second.Y + second.Height);
				return new zaldaNia.jalsaTro.Algorithms.Geometry.RectD(minX, minY, maxX - minX, maxY - minY);
			}
			if (first == null)
			{
				return second;
			}
			return first;
		}

		/// <summary>
		/// Returns a copy of the given node subset without the contents of group nodes
		/// whose contents are fixed.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.IDataMapReader ExcludeFixedContents(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IDataMapReader subset)
		{
			zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
			// Marks nodes already cleared, so a group nested inside an already handled group is
			// not walked again.
			zaldaNia.jalsaTro.Algorithms.INodeMap handled = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
			zaldaNia.jalsaTro.Algorithms.INodeMap result = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss(); cursor.IsValid; cursor.Next())
			{
				zaldaNia.jalsaTro.Algorithms.Node node = cursor.Node;
				// Copies the subset for every node, leaving the caller's reader unchanged.
				result.SetBool(node, subset.GetBool(node));
			}
			zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes = graph.jhnrddgjtljrbas(GroupNodeModeDpKey);
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss(); cursor.IsValid; cursor.Next())
			{
				zaldaNia.jalsaTro.Algorithms.Node group = cursor.Node;
				// IsNodeMovable returns true for every node in group mode 2, so there the contents
				// of every group are cleared; in other modes only groups marked
				// GroupNodeModeFixContents qualify.
				if (hierarchy.IsGroupNode(group) && IsNodeMovable(group, groupModes) && !handled.GetBool(group))
				{
					zaldaNia.jalsaTro.Algorithms.rejiofas descendants = hierarchy.atjcjdnffqjjaj(group);
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor inner = descendants.Nodes(); inner.IsValid; inner.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node descendant = inner.Node;
						result.SetBool(descendant, false);
						handled.SetBool(descendant, true);
					}
				}
			}
			// Disposed before returning; the result map does not depend on it.
			hierarchy.Dispose();
			return result;
		}

		/// <summary>
		/// Returns true for every node while groupNodeMode is 2; in other modes true only when
		/// groupModes exists and maps the node, by reference, to GroupNodeModeFixContents.
		/// ExcludeFixedContents and NodeScopeFilter rely on this.
		/// </summary>
		internal bool IsNodeMovable(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes)
		{
			if (groupNodeMode != 2)
			{
				if (groupModes == null)
				{
					return false;
				}
				return groupModes.Get(node) == GroupNodeModeFixContents;
			}
			return true;
		}

		/// <summary>
		/// In mode 3 answers from the map PrepareGroupNodeModes registered under om.a, treating
		/// every node as fixed when that map is absent; otherwise true only when groupModes maps
		/// the node, by reference, to GroupNodeModeFixBounds.
		/// </summary>
		internal bool IsNodeSizeFixed(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes, LayoutGraph graph)
		{
			if (groupNodeMode == 3)
			{
				zaldaNia.jalsaTro.Algorithms.IDataMapReader fixedBounds = graph.jhnrddgjtljrbas(om.a);
				if (fixedBounds == null)
				{
					return true;
				}
				return fixedBounds.GetBool(node);
			}
			if (groupModes == null)
			{
				return false;
			}
			return groupModes.Get(node) == GroupNodeModeFixBounds;
		}

		/// <summary>
		/// Runs the organic layout steps and removes remaining node overlaps.
		/// </summary>
		public override void DoLayout(LayoutGraph graph)
		{
			// The group mode must be known before the size change, the subset edits and the
			// layouter choices below; ClearGroupNodeModes and RestoreNodeSizes undo both at the
			// end, in that order.
			PrepareGroupNodeModes(graph);
			EnlargeNodesForLabels(graph);
			// The budget covers everything after this call; the organic step is skipped if it is
			// already used up.
			StartTimer();
			bool isFlat = zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.tncfep(graph);
			// The reader found here is put back under NodeSubsetDpKey at the end, whatever is
			// placed there meanwhile.
			zaldaNia.jalsaTro.Algorithms.IDataMapReader nodeSelection = graph.jhnrddgjtljrbas(NodeSubsetDpKey);
			if (nodeSelection != null)
			{
				if (scope == 0)
				{
					// Scope 0 ignores the subset, so it is taken off for the run.
					graph.jnmkinoqrjhkagoqtf(NodeSubsetDpKey);
				}
				else if (!isFlat)
				{
					// For grouped graphs the subset is narrowed by ExcludeFixedContents before any
					// stage reads it.
					graph.dfkdnmlkqegqlma(NodeSubsetDpKey, ExcludeFixedContents(graph, nodeSelection));
				}
			}
			// Null unless scope is 0; it then runs only for flat graphs or in normal group mode.
			ComponentLayouter componentLayouter = CreateComponentLayouter();
			if (componentLayouter != null && (isFlat || groupNodeMode == 1))
			{
				ConfigureComponentLayouter(componentLayouter);
				componentLayouter.ApplyLayout(graph);
				if (!isFlat)
				{
					// After the component layout moved nodes, a group pass with no core layouter
					// recomputes group bounds: ScopedGroupBoundsCalculator keeps groups accepted
					// by NodeScopeFilter at least at their current box, and
					// EmptyGroupBoundsCalculator places empty groups around their node.
					zaldaNia.jalsaTro.Algorithms.IDataMapReader componentScope = new NodeScopeFilter(this, graph);
					new zaldaNia.jalsaTro.Layout.Grouping.ldaoaqqjkgnfoftancpqqm((ILayouter) null,
						(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator)
						new EmptyGroupBoundsCalculator(
						new ScopedGroupBoundsCalculator(this.GroupBoundsCalculator,
						componentScope))).ApplyLayout(graph);
				}
			}
			// Both tests must pass: a ratio of exactly 0.1 or less skips the organic step and
			// leaves only the component layouter and overlap removal.
			if (!IsTimeExceeded() && qualityTimeRatio > 0.1)
			{
				if (IsComplexLayoutRequired())
				{
					OrganicLayouter organicLayouter = CreateOrganicLayouter(graph);
					if (organicLayouter != null)
					{
						this.arrangement.ApplyInnerConstraints(organicLayouter, graph);
						organicLayouter.c(false);
						// Every edge in the parallel-edge scope is passed to
						// EdgePathHelper.mtrldekcp before the organic layout runs.
						zaldaNia.jalsaTro.Algorithms.IDataMapReader parallelEdges = graph.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.ParallelEdgeLayouter.ScopeDpKey);
						if (parallelEdges != null)
						{
							for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.qetabofqmmnpr(); edgeCursor.IsValid; edgeCursor.Next())
							{
								if (parallelEdges.GetBool(edgeCursor.Edge))
								{
									EdgePathHelper.mtrldekcp(graph, edgeCursor.Edge);
								}
							}
						}
						// In fix-contents mode on a grouped graph, ContainedLayouterProvider hands
						// the organic layouter only to the root's direct children, and
						// CurrentBoundsCalculator reports each group's current box, so groups keep
						// their size while they are arranged.
						if (groupNodeMode == 2 && !zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.tncfep(graph))
						{
							zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
							ObjectSet topLevelNodes = new ObjectSet((zaldaNia.jalsaTro.Util.ICollection)hierarchy.GetChildren(hierarchy.Root));
							// The child set is copied into an ObjectSet, so it stays usable after
							// the hierarchy is disposed.
							hierarchy.Dispose();
							LayouterWrapper wrapper = new LayouterWrapper();
							graph.dfkdnmlkqegqlma(LayouterWrapper.LayouterDpKey, new ContainedLayouterProvider(topLevelNodes, organicLayouter));
							zaldaNia.jalsaTro.Layout.Grouping.ldaoaqqjkgnfoftancpqqm groupLayouter = new zaldaNia.jalsaTro.Layout.Grouping.ldaoaqqjkgnfoftancpqqm((ILayouter)wrapper);
							groupLayouter.GroupBoundsCalculator = new CurrentBoundsCalculator();
							try
							{
								groupLayouter.ApplyLayout(graph);
							}
							finally
							{
								// The key is removed even if the group layout throws.
								graph.jnmkinoqrjhkagoqtf(LayouterWrapper.LayouterDpKey);
							}
						}
						else
						{
							organicLayouter.ApplyLayout(graph);
						}
						// Group bounds are recomputed after the organic moves, the same way as
						// after the component stage.
						if (!isFlat)
						{
							zaldaNia.jalsaTro.Algorithms.IDataMapReader organicScope = new NodeScopeFilter(this, graph);
							new zaldaNia.jalsaTro.Layout.Grouping.ldaoaqqjkgnfoftancpqqm((ILayouter) null,
								(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator)
								new EmptyGroupBoundsCalculator(
								new ScopedGroupBoundsCalculator(this.GroupBoundsCalculator,
								organicScope))).ApplyLayout(graph);
						}
						// Outer constraints apply after the group bounds are final.
						this.arrangement.ApplyOuterConstraints(organicLayouter, graph);
					}
				}
				else
				{
					// Simple path: OrganicLayouter3, limited by NodeScopeFilter through the bounds
					// calculator set in ConfigureSubsetLayouter.
					OrganicLayouter3 subsetLayouter = CreateSubsetLayouter();
					if (subsetLayouter != null)
					{
						zaldaNia.jalsaTro.Algorithms.IDataMapReader subsetScope = new NodeScopeFilter(this, graph);
						ConfigureSubsetLayouter(subsetLayouter, subsetScope);
						subsetLayouter.ApplyLayout(graph);
					}
				}
			}
			if (!nodeOverlapsAllowed)
			{
				if (scope != 0)
				{
					// Reads the subset in place during the run (narrowed for grouped graphs); its
					// inverse marks nodes outside it as fixed for the shuffle step.
					zaldaNia.jalsaTro.Algorithms.IDataMapReader fixedSelection = graph.jhnrddgjtljrbas(NodeSubsetDpKey);
					if (fixedSelection != null)
					{
						graph.dfkdnmlkqegqlma(ShuffleLayouter.FixedNodeDpKey, new InvertedNodeFilter(fixedSelection));
					}
				}
				if (isFlat)
				{
					if (scope != 0)
					{
						// Flat graph with a scope: a ShuffleLayouter with barycenter and simple
						// modes off separates nodes by minimalNodeDistance.
						ShuffleLayouter shuffleLayouter = new ShuffleLayouter();
						shuffleLayouter.BarycenterModeActive = false;
						shuffleLayouter.HorizontalOverlapCriterium = EdgeAnchorMode.LessMovement;
						shuffleLayouter.MinimalNodeDistance = minimalNodeDistance;
						shuffleLayouter.SimpleModeActive = false;
						shuffleLayouter.Layout(graph);
					}
					else
					{
						// Seed 42 when deterministic, so repeated runs draw the same random
						// sequence; otherwise fppctii's parameterless constructor.
						zaldaNia.jalsaTro.Algorithms.Util.fppctii random;
						if (deterministic)
						{
							random = new zaldaNia.jalsaTro.Algorithms.Util.fppctii(42L);
						}
						else
						{
							random = new zaldaNia.jalsaTro.Algorithms.Util.fppctii();
						}
						OrganicLayouter2 overlapRemover = new OrganicLayouter2(random, minimalNodeDistance);
						overlapRemover.PerformLayout(graph);
					}
				}
				else
				{
					// Grouped graphs run the shuffle inside a group layouter, with the same scoped
					// bounds calculators as the earlier group passes.
					ShuffleLayouter shuffleLayouter = new ShuffleLayouter();
					if (scope != 0)
					{
						shuffleLayouter.BarycenterModeActive = false;
					}
					shuffleLayouter.HorizontalOverlapCriterium = EdgeAnchorMode.LessMovement;
					shuffleLayouter.MinimalNodeDistance = minimalNodeDistance;
					shuffleLayouter.SimpleModeActive = false;
					zaldaNia.jalsaTro.Algorithms.IDataMapReader shuffleScope = new NodeScopeFilter(this, graph);
					new zaldaNia.jalsaTro.Layout.Grouping.ldaoaqqjkgnfoftancpqqm((ILayouter) shuffleLayouter,
						(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator)
						new EmptyGroupBoundsCalculator(
						new ScopedGroupBoundsCalculator(this.GroupBoundsCalculator,
						shuffleScope))).ApplyLayout(graph);
				}
				// The key is removed for any nonzero scope, whether or not a subset was registered
				// under it.
				if (scope != 0)
				{
					graph.jnmkinoqrjhkagoqtf(ShuffleLayouter.FixedNodeDpKey);
				}
			}
			if (nodeSelection != null)
			{
				// Puts back the caller's subset, also in the scope 0 case where it was taken off.
				graph.dfkdnmlkqegqlma(NodeSubsetDpKey, nodeSelection);
			}
			ClearGroupNodeModes(graph);
			RestoreNodeSizes(graph);
		}
		/// <summary>
		/// Removes the group node data registered by <see cref="PrepareGroupNodeModes" />.
		/// </summary>
		private void ClearGroupNodeModes(LayoutGraph graph)
		{
			// Removes exactly the key PrepareGroupNodeModes registered for the current mode, then
			// resets the mode to 1; it must run before the next PrepareGroupNodeModes.
			switch (groupNodeMode)
			{
				case 2:
				graph.jnmkinoqrjhkagoqtf(OrganicLayouter3.FixedGroupNodesDpKey);
				break;
				case 3:
				graph.jnmkinoqrjhkagoqtf(om.a);
				break;
				case 1:
				break;
			}
			groupNodeMode = 1;
		}

		/// <summary>
		/// Marks the edges and nodes that may be moved by the layout.
		/// </summary>
		private static void MarkMovableElements(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IDataSetter movableEdges, zaldaNia.jalsaTro.Algorithms.IDataSetter movableNodes, int scopeMode)
		{
			zaldaNia.jalsaTro.Algorithms.IDataMapReader subset = graph.jhnrddgjtljrbas(NodeSubsetDpKey);
			zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes = graph.jhnrddgjtljrbas(GroupNodeModeDpKey);
			// Without a subset and without group modes, every node and edge is movable.
			if (groupModes == null && subset == null)
			{
				for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.qetabofqmmnpr(); edgeCursor.IsValid; edgeCursor.Next())
				{
					movableEdges.SetBool(edgeCursor.Edge, true);
				}
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
				{
					movableNodes.SetBool(nodeCursor.Node, true);
				}
				return;
			}
			// One entry per node index: 0 movable, 1 fixed, k+2 for a node whose outermost
			// fix-contents ancestor has index k. Entries stay 0 unless a rule below sets them, so
			// with scope 0 every ordinary node is movable.
			int[] fixedState = new int[graph.N];
			if (subset != null && scopeMode != 0)
			{
				// Scope 1 widens the subset: a node is movable if it is selected or the Bfs call
				// gives it a distance that is non-negative and below 5. Example: distance 4 stays
				// movable, distance 5 is fixed.
				if (scopeMode == 1)
				{
					int[] distances = new int[graph.N];
					zaldaNia.jalsaTro.Algorithms.INodeMap distanceMap = zaldaNia.jalsaTro.Algorithms.Util.nfts.stbnfdctoldnckhlqc(distances);
					zaldaNia.jalsaTro.Algorithms.Bfs.fitstpjkq((zaldaNia.jalsaTro.Algorithms.Graph)graph, subset, distanceMap);
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
					{
						bool selected = subset.GetBool(nodeCursor.Node);
						int distance = distances[nodeCursor.Node.Index];
						if (selected || (distance >= 0 && distance < 5))
						{
							fixedState[nodeCursor.Node.Index] = 0;
						}
						else
						{
							fixedState[nodeCursor.Node.Index] = 1;
						}
					}
				}
				else
				{
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
					{
						// Other nonzero scopes: exactly the selected nodes are movable.
						fixedState[nodeCursor.Node.Index] = subset.GetBool(nodeCursor.Node) ? 0 : 1;
					}
				}
			}
			if (zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.qbtkjmsnm(graph))
			{
				zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
				try
				{
					int fixedContentsCount = 0;
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
						if (!hierarchy.IsGroupNode(node))
						{
							continue;
						}
						bool selected;
						// A group counts as selected when the scope is 0 or no subset exists.
						if (scopeMode == 0 || subset == null)
						{
							selected = true;
						}
						else
						{
							selected = subset.GetBool(node);
						}
						object mode = groupModes != null ? groupModes.Get(node) : null;
						if (mode == null)
						{
							mode = GroupNodeModeNormal;
						}
						// Mode values are compared by reference with the static instances.
						if (mode == GroupNodeModeFixContents && selected)
						{
							fixedContentsCount++;
						}
						if (mode == GroupNodeModeFixBounds)
						{
							// Fix-bounds groups override the subset result for the group itself:
							// selected ones are movable, others fixed.
							fixedState[node.Index] = selected ? 0 : 1;
						}
					}
					if (fixedContentsCount > 0)
					{
						// groupModes cannot be null here, since fixedContentsCount only grows when
						// a mode was read from it. fixedAncestor is overwritten on every match
						// while walking up to the root, so it ends at the outermost fix-contents
						// ancestor.
						for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							zaldaNia.jalsaTro.Algorithms.Node parent = hierarchy.GetParent(node);
							zaldaNia.jalsaTro.Algorithms.Node fixedAncestor = null;
							while (!ReferenceEquals(parent, hierarchy.Root))
							{
								if (groupModes.Get(parent) == GroupNodeModeFixContents)
								{
									fixedAncestor = parent;
								}
								parent = hierarchy.GetParent(parent);
							}
							if (fixedAncestor != null)
							{
								// Example: every node under a fix-contents group at index 7 gets
								// state 9, replacing any earlier 0 or 1, so it becomes fixed.
								fixedState[node.Index] = fixedAncestor.Index + 2;
							}
						}
					}
				}
				finally
				{
					hierarchy.Dispose();
				}
			}
			for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.qetabofqmmnpr(); edgeCursor.IsValid; edgeCursor.Next())
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
				int sourceState = fixedState[edge.Source.Index];
				int targetState = fixedState[edge.Target.Index];
				// Movable if either end is movable; fixed if both ends share a nonzero state (both
				// plain fixed, or inside the same outermost fix-contents group); movable
				// otherwise. Example: states 9 and 9 give fixed, 9 and 1 give movable.
				if (sourceState == 0 || targetState == 0)
				{
					movableEdges.SetBool(edge, true);
				}
				else if (sourceState == targetState)
				{
					movableEdges.SetBool(edge, false);
				}
				else
				{
					movableEdges.SetBool(edge, true);
				}
			}
			for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
			{
				movableNodes.SetBool(nodeCursor.Node, fixedState[nodeCursor.Node.Index] == 0);
			}
		}
		
		/// <summary>
		/// Determines the group node mode and registers the fixed group nodes.
		/// </summary>
		private void PrepareGroupNodeModes(LayoutGraph graph)
		{
			// Every call starts from normal mode, so state from an earlier run is not reused.
			this.groupNodeMode = 1;
			zaldaNia.jalsaTro.Algorithms.IDataMapReader subset = graph.jhnrddgjtljrbas(NodeSubsetDpKey);
			zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes = graph.jhnrddgjtljrbas(GroupNodeModeDpKey);
			if ((groupModes != null || subset != null) && zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.qbtkjmsnm(graph))
			{
				zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(graph);
				try
				{
					int fixedContentsCount = 0;
					int fixedBoundsCount = 0;
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
						if (!hierarchy.IsGroupNode(node))
						{
							continue;
						}
						bool selected;
						// Same selection rule as in MarkMovableElements.
						if (scope == 0 || subset == null)
						{
							selected = true;
						}
						else
						{
							selected = subset.GetBool(node);
						}
						object mode = groupModes != null ? groupModes.Get(node) : null;
						if (mode == null)
						{
							mode = GroupNodeModeNormal;
						}
						if (mode == GroupNodeModeFixContents && selected)
						{
							fixedContentsCount++;
						}
						if (mode == GroupNodeModeFixBounds)
						{
							// Fix-bounds groups are counted whether or not they are selected.
							fixedBoundsCount++;
						}
					}
					// Fix-bounds wins: any such group gives mode 3, and fix-contents groups only
					// decide the mode when none exists. Example: one fix-bounds and two
					// fix-contents groups give mode 3.
					if (fixedBoundsCount > 0)
					{
						zaldaNia.jalsaTro.Algorithms.INodeMap fixedBounds = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
						groupNodeMode = 3;
						for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							if (hierarchy.IsGroupNode(node) && groupModes.Get(node) == GroupNodeModeFixBounds)
							{
								fixedBounds.SetBool(node, true);
							}
						}
						// Read by IsNodeSizeFixed and removed by ClearGroupNodeModes.
						graph.dfkdnmlkqegqlma(om.a, fixedBounds);
					}
					else if (fixedContentsCount > 0)
					{
						groupNodeMode = 2;
						zaldaNia.jalsaTro.Algorithms.INodeMap fixedGroups = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
						for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
						{
							zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
							if (!hierarchy.IsGroupNode(node))
							{
								continue;
							}
							// Only selected fix-contents groups are marked, matching how they were
							// counted.
							if (scope == 0 || subset == null || subset.GetBool(node))
							{
								if (groupModes.Get(node) == GroupNodeModeFixContents)
								{
									fixedGroups.SetBool(node, true);
								}
							}
						}
						graph.dfkdnmlkqegqlma(OrganicLayouter3.FixedGroupNodesDpKey, fixedGroups);
					}
				}
				finally
				{
					hierarchy.Dispose();
				}
			}
		}
		/// <summary>
		/// Returns whether or not complex layout calculation is required.
		/// </summary>
		private bool IsComplexLayoutRequired()
		{
			// Priority: a restriction, then mode 3, send the run to OrganicLayouter; mode 2 sends
			// it to OrganicLayouter3; in normal mode nodeEdgeOverlapAvoided decides.
			bool flag = this.arrangement != OutputRestriction.None;
			if (flag)
			{
				return true;
			}
			if (groupNodeMode == 3)
			{
				return true;
			}
			if (groupNodeMode == 2)
			{
				return false;
			}
			return nodeEdgeOverlapAvoided;
		}
		/// <summary>
		/// Creates and returns the node overlap removal module.
		/// </summary>
		/// <returns>The created node overlap removal module.</returns>
		private n CreateOverlapRemover()
		{
			la laVar = new la();
			laVar.a(true);
			laVar.a(preferredMinimalNodeDistance);
			n ar = new n(laVar, global::n.cep, 0d, 50d);
			ar.a(global::n.cep);
			ar.b(0d);
			return ar;
		}
		/// <summary>
		/// Returns a new configured organic layouter.
		/// </summary>
		private OrganicLayouter CreateOrganicLayouter(LayoutGraph graph)
		{
			OrganicLayouter organicLayouter = new OrganicLayouter(false);
			organicLayouter.qkhsrarinapogs();
			// NodeWeightAdjuster is added only when a scope is in effect.
			if (scope != 0)
			{
				fe weightAdjuster = new NodeWeightAdjuster();
				organicLayouter.b(weightAdjuster);
			}
			mc forceModel;
			// Grouped graphs get the cd model and flat graphs mc; in mode 3 an om instance is also
			// handed to the layouter.
			if (!zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy.tncfep(graph))
			{
				forceModel = new cd();
				if (groupNodeMode == 3)
				{
					organicLayouter.a((id)new om());
				}
			}
			else
			{
				forceModel = new mc();
			}
			forceModel.f(compactness);
			organicLayouter.a((id)forceModel);
			// The preferred edge length goes to both c and b.
			organicLayouter.c(PreferredEdgeLength);
			organicLayouter.b(PreferredEdgeLength);
			organicLayouter.d(deterministic);
			lv schedule = (lv)(object)organicLayouter.aj();
			// Time share: maximumDuration × qualityTimeRatio × 0.8, e.g. 30000 × 0.6 × 0.8 = 14400
			// with the defaults, converted by DoubleUtil.c.
			schedule.a(DoubleUtil.c(maximumDuration * qualityTimeRatio * 0.8));
			double ratio = qualityTimeRatio;
			if (nodeEdgeOverlapAvoided)
			{
				// With the default ratio 0.6 these give 0.258 and 0.126; the branch without
				// overlap avoidance gives 0.249 and 0.123.
				schedule.a(0.6 - 0.57 * ratio);
				schedule.b(0.3 - 0.29 * ratio);
				forceModel.d(forceModel.i() * 10d);
			}
			else
			{
				schedule.a(0.6 - 0.585 * ratio);
				schedule.b(0.3 - 0.295 * ratio);
			}
			// Restriction settings are applied after the schedule is set.
			arrangement.Configure(organicLayouter);
			if (nodeEdgeOverlapAvoided)
			{
				n overlapRemover = CreateOverlapRemover();
				// The overlap module is given forceModel.k() before it is added to the layouter.
				overlapRemover.b(forceModel.k());
				organicLayouter.a((d1)overlapRemover);
			}
			return organicLayouter;
		}
		private void StartTimer()
		{
			startTime = DoubleUtil.d();
		}
		/// <summary>
		/// True once DoubleUtil.d() has advanced more than maximumDuration since StartTimer; with a
		/// duration of 0 any advance counts.
		/// </summary>
		private bool IsTimeExceeded()
		{
			return DoubleUtil.d() - startTime > maximumDuration;
		}

		/// <summary>
		/// Returns null for any scope other than 0, which skips the component step in DoLayout.
		/// </summary>
		private ComponentLayouter CreateComponentLayouter()
		{
			if (scope != 0)
				return null;
			ComponentLayouter componentLayouter = new ComponentLayouter();
			componentLayouter.Deterministic = deterministic;
			return componentLayouter;
		}

		private OrganicLayouter3 CreateSubsetLayouter()
		{
			return new OrganicLayouter3();
		}

		private void ConfigureComponentLayouter(ComponentLayouter layouter)
		{
			layouter.qkhsrarinapogs();
			if (!ComponentLayouterEnabled)
			{
				// Enables the component stage on the new layouter when this layouter's own stage
				// is disabled.
				layouter.ComponentLayouterEnabled = true;
			}
			layouter.glmqbssddmkb(new zaldaNia.jalsaTro.Layout.Grouping.qmhedoeetnnffosfkqkmbpogpgm());
			// Any ratio above 0 turns on smart initial placement.
			layouter.SmartInitialPlacement = qualityTimeRatio > 0;
			layouter.PreferredEdgeLength = DoubleUtil.a(preferredEdgeLength);
			layouter.Deterministic = deterministic;
			layouter.NodeSizeAware = nodeSizeAware;
			if (qualityTimeRatio > 0.1)
			{
				// Example with 0.6: FinalRounds 2 + DoubleUtil.a(4.8) and Rounds 8 +
				// DoubleUtil.a(13.2).
				layouter.FinalRounds = 2 + DoubleUtil.a(qualityTimeRatio * 8d);
				layouter.Rounds = 8 + DoubleUtil.a(qualityTimeRatio * 22d);
				layouter.InitialTemperature = 15;
			}
			else
			{
				// Here the ratio is at most 0.1, so ratio/0.1 lies in [0,1]; e.g. 0.05 gives
				// FinalRounds 2 + DoubleUtil.a(14) and Rounds 25 + DoubleUtil.a(46).
				layouter.FinalRounds = 2 + DoubleUtil.a(28 * qualityTimeRatio / 0.1);
				layouter.Rounds = 25 + DoubleUtil.a(92 * qualityTimeRatio / 0.1);
				layouter.InitialTemperature = 15;
			}
		}
		
		/// <summary>
		/// Configures the specified node set layout algorithm.
		/// </summary>
		private void ConfigureSubsetLayouter(OrganicLayouter3 layouter, zaldaNia.jalsaTro.Algorithms.IDataMapReader layoutScope)
		{
			layouter.qkhsrarinapogs();
			layouter.PreferredEdgeLength = DoubleUtil.a(preferredEdgeLength);
			layouter.ComponentDistribution = InitialPlacement.AsIs;
			layouter.ComponentLayoutMode = SelectionScope.All;
			layouter.ActivateTreeBeautifier = false;
			layouter.ActivateDeterministicMode = deterministic;
			// ComponentLayoutMode ends as the stored scope cast to SelectionScope, replacing the
			// value set a few lines above.
			layouter.ComponentLayoutMode = (SelectionScope) scope;
			// Compactness maps to fixed steps, each band closed below and open above. Example: the
			// default 0.5 falls in the band below 0.6, giving gravity 0, attraction 2, repulsion 1
			// and group compactness 0.4; only exactly 1 reaches gravity 4.
			if (compactness == 0)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 0;
				layouter.Repulsion = 0;
				layouter.GroupNodeCompactness = 0;
			}
			else if (compactness < 0.2)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 1;
				layouter.Repulsion = 0;
				layouter.GroupNodeCompactness = 0.1;
			}
			else if (compactness < 0.4)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 1;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.2;
			}
			else if (compactness < 0.5)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 1;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.3;
			}
			else if (compactness < 0.6)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 2;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.4;
			}
			else if (compactness < 0.7)
			{
				layouter.GravityFactor = 0;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 0.8;
			}
			else if (compactness < 0.8)
			{
				layouter.GravityFactor = 0.1;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			else if (compactness < 0.9)
			{
				layouter.GravityFactor = 0.3;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			else if (compactness < 1)
			{
				layouter.GravityFactor = 0.6;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			else
			{
				layouter.GravityFactor = 4;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			// The band's group compactness stands only while automatic compaction is on.
			if (!AutomaticGroupNodeCompactionEnabled)
			{
				layouter.GroupNodeCompactness = GroupNodeCompactness;
			}
			bool flag;
			// Node sizes are also obeyed when labels are considered, because the nodes were
			// enlarged to cover them.
			if (nodeSizeAware)
			{
				flag = true;
			}
			else
			{
				flag = considerNodeLabels;
			}
			layouter.ObeyNodeSize = flag;
			// Same time share as in CreateOrganicLayouter.
			layouter.MaximumDuration = DoubleUtil.c(maximumDuration * qualityTimeRatio * 0.8);
			// Example with 0.6: FinalTemperature 1.4 and IterationFactor 1 + 0.36 × 100 = 37.
			layouter.FinalTemperature = 2 - qualityTimeRatio;
			layouter.IterationFactor = 1 + qualityTimeRatio * qualityTimeRatio * 100;
			// Same scoped and empty-group wrapping as the other group passes in DoLayout.
			layouter.GroupBoundsCalculator = new EmptyGroupBoundsCalculator(new ScopedGroupBoundsCalculator(GroupBoundsCalculator, layoutScope));
		}
		
		#region qualityTimeRatio property
		/// <summary>
		/// Gets or sets the quality continuum between an efficient (0) and good (1)
		/// runtime performance of the organic layout calculation.
		/// </summary>
		/// <remarks>
		/// The current value is restricted to the range [0, 1].
		/// </remarks>
		public virtual double QualityTimeRatio
		{
			get
			{
				return qualityTimeRatio;
			}
			set
			{
				// The bounds 0 and 1 themselves are accepted.
				if (value < 0 || value > 1)
				{
					throw (new ArgumentException(
						"Ratio must lie within [0,1]"));
				}
				qualityTimeRatio = value;
			}
		}
		#endregion
		#region maximumDuration property
		/// <summary>
		/// Gets or sets the maximum amount of time to be spent in calculating
		/// an organic layout.
		/// </summary>
		public virtual long MaximumDuration
		{
			get
			{
				return maximumDuration;
			}
			set
			{
				// Zero is accepted; IsTimeExceeded then reports any elapsed advance as over
				// budget.
				if (value < 0)
				{
					throw (new ArgumentException(
						"Maximum duration must be non-negative."));
				}
				maximumDuration = value;
			}
		}
		#endregion
		#region scope property
		/// <summary>
		/// Gets or sets the <see cref="ScopeMode" /> that is to be considered
		/// during the organic layout calculation.
		/// </summary>
		public virtual ScopeMode Scope
		{
			get
			{
				return (ScopeMode) scope;
			}
			set
			{
				// Stored as sbyte; the layout code compares it with 0 and 1 and casts it to
				// SelectionScope for the subset layouter.
				scope = (sbyte) value;
			}
		}
		#endregion

		#region compactness property
		/// <summary>
		/// Gets or sets the tendency of nodes to stay together in clusters and the
		/// tendency to produce balanced edges.
		/// </summary>
		/// <remarks>
		/// The current value is restricted to the range [0, 1].
		/// </remarks>
		public virtual double Compactness
		{
			get
			{
				return compactness;
			}
			set
			{
				// The bounds 0 and 1 are accepted; ConfigureSubsetLayouter treats exactly 1 as its
				// own band.
				if (value < 0 || value > 1)
				{
					throw (new ArgumentException(
						"Compactness must lie within [0,1]"));
				}
				compactness = value;
			}
		}
		#endregion
		#region preferredEdgeLength property
		/// <summary>
		/// Gets or sets the desired length of a link between nodes.
		/// </summary>
		public virtual double PreferredEdgeLength
		{
			get
			{
				return preferredEdgeLength;
			}
			set
			{
				// Does not update PreferredMinimalNodeDistance.
				preferredEdgeLength = value;
			}
		}
		#endregion
		#region preferredMinimalNodeDistance property

		/// <summary>
		/// Gets or sets the preferred distance between nodes.
		/// </summary>
		public virtual double PreferredMinimalNodeDistance
		{
			get
			{
				return preferredMinimalNodeDistance;
			}
			set
			{
				preferredMinimalNodeDistance = value;
			}
		}

		#endregion

		#region arrangement property

		/// <summary>
		/// Gets or sets the restriction that is applied to the layout result.
		/// The default is <see cref="OutputRestriction.None" />.
		/// </summary>
		public virtual OutputRestriction Arrangement
		{
			get
			{
				return arrangement;
			}
			set
			{
				arrangement = value;
			}
		}
		#endregion


		/// <summary>
		/// Get returns the string "nonfixed" for nodes outside the subset and null for nodes in it;
		/// ApplyComponentSpacing registers it under GivenComponentDpKey.
		/// </summary>
		private sealed class NonFixedNodeMarker : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly zaldaNia.jalsaTro.Algorithms.IDataMapReader subset;

			public NonFixedNodeMarker(zaldaNia.jalsaTro.Algorithms.IDataMapReader subset)
			{
				this.subset = subset;
			}

			public override object Get(object dataHolder)
			{
				if (!this.subset.GetBool(dataHolder))
				{
					return "nonfixed";
				}
				return null;
			}
		}

		/// <summary>
		/// Clusters the nodes into temporary group nodes and removes them again afterwards.
		/// </summary>
		internal class GroupContractor
		{
			private LayoutGraph graph;
			/// <summary>
			/// Provider set built in Contract; Expand calls nigeghcbtrlglrrnqqqhgeonfadt on it. It
			/// stays null until Contract runs.
			/// </summary>
			private zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.bfptoiigaqkellemactralnfkt dataProviders;
			/// <summary>
			/// Temporary group nodes, one per cluster, indexed by cluster id.
			/// </summary>
			private zaldaNia.jalsaTro.Algorithms.Node[] clusterNodes;

			/// <summary>
			/// Returns its argument, so each node serves as its own id under NodeIdDpKey and
			/// matches the node values stored in parentMap.
			/// </summary>
			private sealed class IdentityProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
			{
				public IdentityProvider()
				{
				}

				public override object Get(object obj)
				{
					return obj;
				}
			}

			private readonly SmartOrganicLayouter layouter;


			public GroupContractor(SmartOrganicLayouter layouter, LayoutGraph graph)
			{
				this.layouter = layouter;
				this.dataProviders = null;
				this.clusterNodes = null;
				this.graph = graph;
			}

			/// <summary>
			/// Clusters the graph and adds a group node for each cluster. The new group nodes
			/// are marked in the given node map.
			/// </summary>
			public virtual void Contract(zaldaNia.jalsaTro.Algorithms.INodeMap movableNodes)
			{
				zaldaNia.jalsaTro.Algorithms.rejiofas selectedNodes = new zaldaNia.jalsaTro.Algorithms.rejiofas();
				zaldaNia.jalsaTro.Algorithms.rejiofas topLevelGroups = new zaldaNia.jalsaTro.Algorithms.rejiofas();
				zaldaNia.jalsaTro.Algorithms.INodeMap groupMap = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
				zaldaNia.jalsaTro.Algorithms.INodeMap clusterIds = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
				zaldaNia.jalsaTro.Algorithms.INodeMap parentMap = zaldaNia.jalsaTro.Algorithms.Util.nfts.sbeagdkoejkioooifkn();
				zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(this.graph);
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = this.graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					// -1 marks a node with no cluster; only ids 0 and above are reparented later.
					clusterIds.SetInt(node, -1);
					// A null map selects every node.
					if (movableNodes == null || movableNodes.GetBool(node))
					{
						selectedNodes.Add(node);
					}
					groupMap.SetBool(node, hierarchy.IsGroupNode(node));
					// parentMap starts as the current hierarchy, so nodes left without a cluster
					// keep their parent.
					parentMap.Set(node, hierarchy.GetParent(node));
					if (hierarchy.IsGroupNode(node) && ReferenceEquals(hierarchy.GetParent(node), hierarchy.Root))
					{
						topLevelGroups.Add(node);
					}
				}
				// For each edge in the set hierarchy.llkplsrtjibfpmo returns for a top-level
				// group, a new edge runs from its source to the group unless it already ends
				// there; the second pass does the same towards each target for the
				// lobrgsftscqaneqq sets. The group itself is thus attached to those other
				// endpoints.
				zaldaNia.jalsaTro.Algorithms.EdgeList temporaryEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor groupCursor = topLevelGroups.Nodes(); groupCursor.IsValid; groupCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node group = groupCursor.Node;
					for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = hierarchy.llkplsrtjibfpmo(group).Edges(); edgeCursor.IsValid; edgeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
						if (!ReferenceEquals(edge.Target, group))
						{
							temporaryEdges.Add(this.graph.CreateEdge(edge.Source, group));
						}
					}
				}
				hierarchy.Dispose();
				// A fresh hierarchy is built because the graph has just gained edges.
				hierarchy = new zaldaNia.jalsaTro.Layout.Grouping.GroupHierarchy(this.graph);
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor groupCursor = topLevelGroups.Nodes(); groupCursor.IsValid; groupCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node group = groupCursor.Node;
					for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = hierarchy.lobrgsftscqaneqq(group).Edges(); edgeCursor.IsValid; edgeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
						if (!ReferenceEquals(edge.Source, group))
						{
							temporaryEdges.Add(this.graph.CreateEdge(group, edge.Target));
						}
					}
				}
				// Each top-level group's set from atjcjdnffqjjaj goes to the hider; lnipapiobqtnb
				// and dhddtjghd bracket the clustering call, which receives clusteringQuality,
				// fills clusterIds and returns the cluster count.
				zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider = new zaldaNia.jalsaTro.Algorithms.Util.rraifosapk(this.graph);
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor groupCursor = topLevelGroups.Nodes(); groupCursor.IsValid; groupCursor.Next())
				{
					hider.ihpc(hierarchy.atjcjdnffqjjaj(groupCursor.Node));
				}
				hierarchy.Dispose();
				hider.lnipapiobqtnb();
				int clusterCount = zaldaNia.jalsaTro.Algorithms.penqta.tcfaqiahtbemdjtlstmoqhgab((zaldaNia.jalsaTro.Algorithms.Graph)this.graph, clusterIds, this.layouter.clusteringQuality, 0, int.MaxValue, false);
				hider.dhddtjghd();
				// The temporary edges are passed to dctsqoftbh once clustering is done, so only
				// the clustering call saw them.
				for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = temporaryEdges.Edges(); edgeCursor.IsValid; edgeCursor.Next())
				{
					this.graph.dctsqoftbh(edgeCursor.Edge);
				}
				// One new node per cluster id: a count of 3 creates clusterNodes[0..2], and a node
				// with id 1 gets clusterNodes[1] as parent.
				this.clusterNodes = new zaldaNia.jalsaTro.Algorithms.Node[clusterCount];
				this.dataProviders = new zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.bfptoiigaqkellemactralnfkt(this.graph);
				for (int index = 0; index < this.clusterNodes.Length; index++)
				{
					this.clusterNodes[index] = this.graph.tpeofjrqdn();
					// Each cluster node starts at size 1×1.
					this.graph.ngffehq(this.clusterNodes[index], 1d, 1d);
					groupMap.SetBool(this.clusterNodes[index], true);
					// Cluster nodes are flagged as groups and as movable; movableNodes must be
					// non-null here.
					movableNodes.SetBool(this.clusterNodes[index], true);
				}
				// The grouping keys and the subset are registered on dataProviders rather than on
				// the graph, which keeps them in one object for Expand.
				this.dataProviders.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey, groupMap);
				for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = selectedNodes.Nodes(); nodeCursor.IsValid; nodeCursor.Next())
				{
					zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
					int cluster = clusterIds.GetInt(node);
					// Only nodes that received a cluster are reparented.
					if (cluster >= 0)
					{
						parentMap.Set(node, this.clusterNodes[cluster]);
					}
				}
				this.dataProviders.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.ParentNodeIdDpKey, parentMap);
				this.dataProviders.dfkdnmlkqegqlma(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, new IdentityProvider());
				// The movable map, now including the cluster nodes, becomes the node subset for
				// the rest of the run.
				this.dataProviders.dfkdnmlkqegqlma(SmartOrganicLayouter.NodeSubsetDpKey, movableNodes);
			}

			/// <summary>
			/// Removes the temporary group nodes and restores the data providers.
			/// </summary>
			public virtual void Expand()
			{
				// The null checks make Expand do nothing when Contract never ran.
				if (this.clusterNodes != null)
				{
					for (int index = 0; index < this.clusterNodes.Length; ++index)
					{
						this.graph.omatgrfkgg(this.clusterNodes[index]);
					}
				}
				if (this.dataProviders != null)
				{
					this.dataProviders.nigeghcbtrlglrrnqqqhgeonfadt();
				}
			}
		}

		/// <summary>
		/// GetBool is true for edges whose source node is not movable and false for anything that
		/// is not an Edge; DoLayoutCore registers it as the self-loop keep data.
		/// </summary>
		private sealed class OuterEdgeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly zaldaNia.jalsaTro.Algorithms.INodeMap movableNodes;

			public OuterEdgeFilter(zaldaNia.jalsaTro.Algorithms.INodeMap movableNodes)
			{
				this.movableNodes = movableNodes;
			}

			public override bool GetBool(object dataHolder)
			{
				if (dataHolder is zaldaNia.jalsaTro.Algorithms.Edge)
				{
					zaldaNia.jalsaTro.Algorithms.Edge
						edge =
						(zaldaNia.jalsaTro.Algorithms.Edge)
							dataHolder;
					return !this.movableNodes.GetBool(edge.Source);
				}
				return false;
			}
		}

		/// <summary>
		/// Get returns the shared organic layouter for nodes in the set, here the root's direct
		/// children, and null for every other item.
		/// </summary>
		private sealed class ContainedLayouterProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly ObjectSet nodes;
			private readonly OrganicLayouter layouter;

			public ContainedLayouterProvider(ObjectSet nodes, OrganicLayouter layouter)
			{
				this.nodes = nodes;
				this.layouter = layouter;
			}

			public override object Get(object dataHolder)
			{
				if (this.nodes.Contains(dataHolder))
				{
					return this.layouter;
				}
				return null;
			}
		}

		/// <summary>
		/// Ignores the children and returns the group node's current box from jotpadker, so a group
		/// keeps its size and place during the fix-contents arrangement.
		/// </summary>
		private sealed class CurrentBoundsCalculator : zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator
		{
			public zaldaNia.jalsaTro.Util.Geom.caclehkanbe toajhmgsaktcmir(
				LayoutGraph graph,
				zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.rejiofas children)
			{
				INodeLayout nodeLayout = graph.jotpadker(groupNode);
				return new zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double(nodeLayout.X,
					nodeLayout.Y, nodeLayout.Width,
					nodeLayout.Height);
			}
		}

		/// <summary>
		/// Negates the wrapped reader per item; DoLayout uses it so nodes outside the subset count
		/// as fixed for the shuffle step.
		/// </summary>
		private sealed class InvertedNodeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly zaldaNia.jalsaTro.Algorithms.IDataMapReader source;

			public InvertedNodeFilter(zaldaNia.jalsaTro.Algorithms.IDataMapReader source)
			{
				this.source = source;
			}

			public override bool GetBool(object dataHolder)
			{
				return !this.source.GetBool(dataHolder);
			}
		}

		/// <summary>
		/// For each node outside the subset, passes 1 to d on the entry state.b returns for that
		/// node; without a subset it does nothing.
		/// </summary>
		private sealed class NodeWeightAdjuster : fe
		{
			public void ApplyNodeWeights(nm model, n7 state)
			{
				LayoutGraph layoutGraph = state.j0();
				zaldaNia.jalsaTro.Algorithms.IDataMapReader subset = layoutGraph.jhnrddgjtljrbas(SmartOrganicLayouter.NodeSubsetDpKey);
				if (subset != null)
				{
					for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = layoutGraph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
						if (!subset.GetBool(node))
						{
							state.b(node).d(1d);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the group modes and subset when constructed, so it must be built after DoLayout
		/// has edited the subset. Example: with no subset and normal mode, an ordinary node gives
		/// false.
		/// </summary>
		internal class NodeScopeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private zaldaNia.jalsaTro.Algorithms.IDataMapReader groupModes;
			private zaldaNia.jalsaTro.Algorithms.IDataMapReader subset;
			private LayoutGraph graph;
			private readonly SmartOrganicLayouter layouter;

			internal NodeScopeFilter(SmartOrganicLayouter layouter, LayoutGraph graph)
			{
				this.layouter = layouter;
				this.graph = graph;
				this.groupModes = graph.jhnrddgjtljrbas(SmartOrganicLayouter.GroupNodeModeDpKey);
				this.subset = graph.jhnrddgjtljrbas(SmartOrganicLayouter.NodeSubsetDpKey);
			}

			public override bool GetBool(object dataHolder)
			{
				// Items must be nodes; anything else fails the cast.
				zaldaNia.jalsaTro.Algorithms.Node node =
					(zaldaNia.jalsaTro.Algorithms.Node)
						dataHolder;
				// Nodes accepted by either helper are in scope; others only when a subset exists
				// and excludes them.
				if (!this.layouter.IsNodeSizeFixed(node, this.groupModes, this.graph) &&
					!this.layouter.IsNodeMovable(node, this.groupModes))
				{
					return this.subset != null && !this.subset.GetBool(node);
				}
				return true;
			}
		}

		internal sealed class ScopedGroupBoundsCalculator : zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator
		{
			private readonly zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator inner;
			
			private zaldaNia.jalsaTro.Algorithms.IDataMapReader scope;

			/// <summary>
			/// When set, the scope reader is looked up from the graph on every call, replacing the
			/// cached one.
			/// </summary>
			private object scopeKey;

			public ScopedGroupBoundsCalculator(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator inner, object scopeKey)
			{
				this.scopeKey = scopeKey;
				this.inner = inner;
			}

			public ScopedGroupBoundsCalculator(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator inner, zaldaNia.jalsaTro.Algorithms.IDataMapReader scope)
			{
				this.scopeKey = null;
				this.scope = scope;
				this.inner = inner;
			}

			public zaldaNia.jalsaTro.Util.Geom.caclehkanbe toajhmgsaktcmir(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.rejiofas children)
			{
				if (this.scopeKey != null)
				{
					this.scope = graph.jhnrddgjtljrbas(this.scopeKey);
				}
				// Groups outside the scope get the inner result unchanged.
				if (this.scope != null && this.scope.GetBool(groupNode))
				{
					if (!children.Empty)
					{
						// Non-empty group: the inner bounds grow to cover the group's current box
						// as well, so it never shrinks below it. Example: inner (10,10,50,50) and
						// current (0,0,40,40) give (0,0,60,60).
						zaldaNia.jalsaTro.Util.Geom.caclehkanbe bounds = this.inner.toajhmgsaktcmir(graph, groupNode, children);
						INodeLayout groupLayout = graph.kmdcffqhjgkpg(groupNode);
						double x = Math.Min(bounds.X, groupLayout.X);
						double num = Math.Min(bounds.Y, groupLayout.Y);
						double num2 = Math.Max(bounds.MaxX, groupLayout.X + groupLayout.Width);
						double num3 = Math.Max(bounds.MaxY, groupLayout.Y + groupLayout.Height);
						bounds.liqfokri(x, num, num2 - x, num3 - num);
						return bounds;
					}
					INodeLayout nodeLayout = graph.kmdcffqhjgkpg(groupNode);
					// An empty group with zero width or height takes the inner size on its layout,
					// a change on the graph itself, and then reports its own box.
					if (nodeLayout.Width == 0.0 || nodeLayout.Height == 0.0)
					{
						zaldaNia.jalsaTro.Util.Geom.caclehkanbe innerBounds = this.inner.toajhmgsaktcmir(graph, groupNode, children);
						nodeLayout.ngffehq(innerBounds.Width, innerBounds.Height);
					}
					return new zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double(nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height);
				}
				return this.inner.toajhmgsaktcmir(graph, groupNode, children);
			}
		}

		internal sealed class EmptyGroupBoundsCalculator : zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator
		{
			private readonly zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator
				inner;

			public EmptyGroupBoundsCalculator(zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator
				inner)
			{
				this.inner = inner;
			}

			public zaldaNia.jalsaTro.Util.Geom.caclehkanbe toajhmgsaktcmir(LayoutGraph graph,
				zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.rejiofas children)
			{
				// Empty group: the inner size is kept but placed around the point read by
				// esnghqqrop and jjdradtjfl. Example: width 40 with an x value of 100 gives a left
				// edge of 80; non-empty groups get the inner result as is.
				if (children.Empty)
				{
					zaldaNia.jalsaTro.Util.Geom.caclehkanbe groupNodeBounds =
						this.inner.toajhmgsaktcmir(graph, groupNode, children);
					double centerX = graph.esnghqqrop(groupNode);
					double centerY = graph.jjdradtjfl(groupNode);
					groupNodeBounds.liqfokri(
						centerX - groupNodeBounds.Width*0.5,
						centerY - groupNodeBounds.Height*0.5,
						groupNodeBounds.Width, groupNodeBounds.Height);
					return groupNodeBounds;
				}
				return this.inner.toajhmgsaktcmir(graph, groupNode, children);
			}
		}
	
	}
}
