/*
 * Runs a force-directed layout in several phases while keeping chosen parts of the graph in place.
 * PerformLayout first works out which nodes and edges may move, using the node-subset key, the
 * scope and the per-group mode key. It then installs temporary data providers for the
 * parallel-edge, self-loop and component stages, optionally contracts clusters into temporary
 * group nodes, runs the base multi-stage pipeline, and undoes every temporary change in a finally
 * block. LayoutCore sets groupFixMode, enlarges nodes by their labels, and runs a quick
 * round-based pass, a timed refinement pass and an overlap-removal pass. The nested accessor and
 * bounds-calculator classes turn the fixed/movable decisions into values read under the keys those
 * inner algorithms use.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// A layout algorithm that performs a force-directed graph layout.
	/// </summary>
	public class SmartOrganicLayouter : MultiStageLayouter
	{
		/// <summary>
		/// Field initializers have already run here, so the minimal node distance starts at the
		/// edge length's default of 40; later changes to PreferredEdgeLength do not carry over to
		/// it.
		/// </summary>
		public SmartOrganicLayouter()
		{
			this.preferredMinimalNodeDistance = this.preferredEdgeLength;
			this.groupBoundsCalculator = new MinimumNodeSizeBoundsCalculator();
			this.layoutMode = OutputRestriction.None;
			GroupingEnabled = false;
			((SelfLoopLayouter)this.SelfLoopStage).Style = CornerStyle.Rounded;
		}

		/// <summary>
		/// Uses the same key object as OrganicLayouter's node-set key, so a subset registered for
		/// either layouter is seen by both; nodes answering true count as in the subset.
		/// </summary>
		public static readonly object NodeSubsetDpKey = OrganicLayouter.SphereOfActionNodesDpKey;

		/// <summary>
		/// DataProvider key under which the mode of each group node can be provided.
		/// </summary>
		public static readonly object GroupNodeModeDpKey = "y.layout.organic.SmartOrganicLayouter.GROUP_NODE_MODE_DATA";

		/// <summary>
		/// Indicates that the group node behaves as usual; the contents are arranged by the organic layout algorithm and the bounds are adjusted accordingly.
		/// </summary>
		public static readonly object GroupNodeModeNormal = "GROUP_NODE_MODE_NORMAL";

		/// <summary>
		/// Indicates that the group node is fixed; the contents are arranged by the organic layout algorithm, but the bounds are kept stable.
		/// </summary>
		public static readonly object GroupNodeModeFixBounds = "GROUP_NODE_MODE_FIX_BOUNDS";

		/// <summary>
		/// Indicates that the contents of the group node are fixed.
		/// </summary>
		public static readonly object GroupNodeModeFixContents = "GROUP_NODE_MODE_FIX_CONTENTS";

		/// <summary>
		/// DataProvider key under which the desired length of edges can be provided to the layouter.
		/// </summary>
		public static readonly object PreferredEdgeLengthDpKey = OrganicLayouter.PreferredEdgeLengthDpKey;

		/// <summary>
		/// Share of the time budget spent on quality, in [0,1]; it scales the refinement duration,
		/// round counts and temperatures, and values of 0.1 or less skip the refinement phase in
		/// LayoutCore.
		/// </summary>
		private double quality_time_ratio = 0.6;
		/// <summary>
		/// Time budget in milliseconds, compared by IsTimeExceeded with the time recorded by
		/// StartTimer.
		/// </summary>
		private long maximum_duration = 30000;
		/// <summary>
		/// In [0,1]; selects the force parameters in ConfigureOrganicLayouter and is passed to the
		/// layout listener on the settings path.
		/// </summary>
		private double compactness = 0.5;
		/// <summary>
		/// Only used when automatic group node compaction is turned off; otherwise the compactness
		/// bands decide.
		/// </summary>
		private double groupNodeCompactness = 0.4;
		private double preferredEdgeLength = 40;
		/// <summary>
		/// Only read as the minimal distance of the node-edge repulsion element;
		/// minimalNodeDistance is a separate value that drives component spacing and overlap
		/// removal.
		/// </summary>
		private double preferredMinimalNodeDistance;
		/// <summary>
		/// 1 means no special group handling, 2 means at least one in-scope group has fixed
		/// contents, 3 means at least one group has fixed bounds; AnalyzeGroupNodeModes sets it and
		/// CleanUpGroupModes resets it to 1.
		/// </summary>
		private short groupFixMode = 1;
		/// <summary>
		/// Quality argument for the clustering in GroupNodeContractor, kept in [0,1] by its setter.
		/// </summary>
		private double clusteringQuality = 0.5;
		private bool automaticGroupNodeCompaction = true;

		/// <summary>
		/// Gives every node outside the subset the same "nonfixed" object and every subset node
		/// null; it is registered under the given-component key only for the smart component layout
		/// with a non-zero scope.
		/// </summary>
		private sealed class NonFixedDataProvider : DataAccessor
		{
			private readonly IDataAccessor nodeSubset;

			public NonFixedDataProvider(IDataAccessor nodeSubset)
			{
				this.nodeSubset = nodeSubset;
			}

			public override object Get(object dataHolder)
			{
				if (!this.nodeSubset.GetBool(dataHolder))
				{
					return "nonfixed";
				}
				return null;
			}
		}

		/// <summary>
		/// Turns a clustering of the top-level graph into temporary group nodes. Contract adds one
		/// node per cluster and re-parents clustered nodes through swapped grouping providers;
		/// Restore must be called afterwards to delete those nodes and put the original providers
		/// back.
		/// </summary>
		internal class GroupNodeContractor
		{
			private LayoutGraph graph;
			private DataProviderFactory.DataProviderSwapper swapper;
			private Node[] clusterGroupNodes;
			private readonly SmartOrganicLayouter owner;

			public GroupNodeContractor(SmartOrganicLayouter owner, LayoutGraph graph)
			{
				this.owner = owner;
				this.swapper = null;
				this.clusterGroupNodes = null;
				this.graph = graph;
			}

			/// <summary>
			/// movableNodes gets a true entry for each new cluster node, and only nodes that were
			/// movable before are re-parented into clusters.
			/// </summary>
			public virtual void Contract(INodeMap movableNodes)
			{
				NodeList movable = new NodeList();
				NodeList topLevelGroups = new NodeList();
				INodeMap isGroup = MapFactory.CreateHashedNodeMap();
				INodeMap clusterIds = MapFactory.CreateHashedNodeMap();
				INodeMap parents = MapFactory.CreateHashedNodeMap();
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					// -1 marks a node with no cluster; such nodes keep their original parent
					// below.
					clusterIds.SetInt(node, -1);
					if (movableNodes == null || movableNodes.GetBool(node))
					{
						movable.Add(node);
					}
					// Group flags and parents are copied into hashed maps so they can later
					// replace the grouping providers, with the cluster nodes added.
					isGroup.SetBool(node, hierarchy.IsGroupNode(node));
					parents.Set(node, hierarchy.GetParent(node));
					if (hierarchy.IsGroupNode(node) && hierarchy.GetParent(node) == hierarchy.Root)
					{
						topLevelGroups.Add(node);
					}
				}
				// Edges from inside a top-level group get a temporary copy ending at the group
				// itself, so that once the contents are hidden the group still carries their
				// connections into the clustering.
				EdgeList temporaryEdges = new EdgeList();
				for (INodeCursor gc = topLevelGroups.Nodes(); gc.Ok; gc.Next())
				{
					Node group = gc.Node;
					for (IEdgeCursor ec = hierarchy.GetInnerEdges(group).Edges(); ec.Ok; ec.Next())
					{
						Edge edge = ec.Edge;
						if (edge.Target != group)
						{
							temporaryEdges.Add(graph.CreateEdge(edge.Source, group));
						}
					}
				}
				hierarchy.Dispose();
				// The hierarchy is rebuilt because edges were added; the second pass adds copies
				// of the outer edges that start at the group.
				GroupHierarchy currentHierarchy = new GroupHierarchy(graph);
				for (INodeCursor gc = topLevelGroups.Nodes(); gc.Ok; gc.Next())
				{
					Node group = gc.Node;
					for (IEdgeCursor ec = currentHierarchy.GetOuterEdges(group).Edges(); ec.Ok; ec.Next())
					{
						Edge edge = ec.Edge;
						if (edge.Source != group)
						{
							temporaryEdges.Add(graph.CreateEdge(group, edge.Target));
						}
					}
				}
				// Hiding the descendants leaves each top-level group as a single node, and hiding
				// self-loops and parallel edges drops duplicates the redirection can create, such
				// as two children linked to the same outside node.
				GraphHider hider = new GraphHider(graph);
				for (INodeCursor gc = topLevelGroups.Nodes(); gc.Ok; gc.Next())
				{
					hider.HideNodes(currentHierarchy.GetDescendants(gc.Node));
				}
				currentHierarchy.Dispose();
				hider.HideSelfLoopsAndParallelEdges();
				// The returned count sizes the cluster node array below, and the ids written into
				// clusterIds index into that array.
				int clusterCount = Clustering.PartitionGraphByQuality(graph, clusterIds, owner.clusteringQuality, 0, int.MaxValue, false);
				// Hidden elements come back and the temporary edges are deleted before any cluster
				// node is created, so the only lasting change to the graph is the cluster nodes.
				hider.UnhideAll();
				for (IEdgeCursor ec = temporaryEdges.Edges(); ec.Ok; ec.Next())
				{
					graph.RemoveEdge(ec.Edge);
				}
				this.clusterGroupNodes = new Node[clusterCount];
				this.swapper = new DataProviderFactory.DataProviderSwapper(graph);
				for (int i = 0; i < this.clusterGroupNodes.Length; i++)
				{
					// Each cluster node gets a 1 by 1 size and is flagged both as a group and as
					// movable.
					this.clusterGroupNodes[i] = graph.CreateNode();
					graph.SetSize(this.clusterGroupNodes[i], 1d, 1d);
					isGroup.SetBool(this.clusterGroupNodes[i], true);
					movableNodes.SetBool(this.clusterGroupNodes[i], true);
				}
				// The swapper replaces the graph's grouping providers until Restore; the node id
				// provider returns the node itself, matching the parents map that stores Node
				// objects as parent ids.
				this.swapper.SetProvider(GroupingKeys.GroupDpKey, isGroup);
				for (INodeCursor nc = movable.Nodes(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					int clusterId = clusterIds.GetInt(node);
					if (clusterId >= 0)
					{
						parents.Set(node, this.clusterGroupNodes[clusterId]);
					}
				}
				this.swapper.SetProvider(GroupingKeys.ParentNodeIdDpKey, parents);
				this.swapper.SetProvider(GroupingKeys.NodeIdDpKey, new IdentityDataProvider());
				// The subset key now points at movableNodes, which includes the cluster nodes.
				this.swapper.SetProvider(SmartOrganicLayouter.NodeSubsetDpKey, movableNodes);
			}

			/// <summary>
			/// Each step is skipped when Contract did not get far enough to create its part, since
			/// both fields start as null; nodes are removed before the original providers return.
			/// </summary>
			public virtual void Restore()
			{
				if (this.clusterGroupNodes != null)
				{
					for (int i = 0; i < this.clusterGroupNodes.Length; i++)
					{
						graph.RemoveNode(this.clusterGroupNodes[i]);
					}
				}
				if (this.swapper != null)
				{
					this.swapper.RestoreProviders();
				}
			}

			/// <summary>
			/// Returns the given object itself, so each node serves as its own id.
			/// </summary>
			private sealed class IdentityDataProvider : DataAccessor
			{
				public IdentityDataProvider()
				{
				}

				public override object Get(object obj)
				{
					return obj;
				}
			}
		}

		/// <summary>
		/// Answers true for each edge whose source is not movable and false for anything that is
		/// not an edge; it is installed under the self-loop stage's keep-layout key.
		/// </summary>
		private sealed class SelfLoopEdgeProvider : DataAccessor
		{
			private readonly INodeMap movableNodes;

			public SelfLoopEdgeProvider(INodeMap movableNodes)
			{
				this.movableNodes = movableNodes;
			}

			public override bool GetBool(object dataHolder)
			{
				if (dataHolder is Edge)
				{
					Edge edge = (Edge)dataHolder;
					return !this.movableNodes.GetBool(edge.Source);
				}
				return false;
			}
		}

		/// <summary>
		/// Answers the given settings for nodes in the set and null for all others, so under the
		/// multiplexer key only top-level nodes receive the settings.
		/// </summary>
		private sealed class GroupLayouterProvider : DataAccessor
		{
			private readonly NodeSet nodes;

			private readonly ILayoutSettings settings;

			public GroupLayouterProvider(NodeSet nodes, ILayoutSettings settings)
			{
				this.nodes = nodes;
				this.settings = settings;
			}

			public override object Get(object dataHolder)
			{
				if (this.nodes.Contains(dataHolder))
				{
					return this.settings;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the group's current box unchanged, ignoring its children, so groups keep their
		/// bounds.
		/// </summary>
		private sealed class NodeBoundsCalculator : IGroupBoundsCalculator
		{
			public NodeBoundsCalculator()
			{
			}

			public RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
			{
				INodeLayout layout = graph.GetNodeLayout(groupNode);
				return new RectangleBase.Double(layout.X, layout.Y, layout.Width, layout.Height);
			}
		}

		/// <summary>
		/// Answers true for nodes outside the subset; used as the shuffle layouter's fixed-node
		/// provider.
		/// </summary>
		private sealed class NegatedNodeSubsetProvider : DataAccessor
		{
			private readonly IDataAccessor nodeSubset;

			public NegatedNodeSubsetProvider(IDataAccessor nodeSubset)
			{
				this.nodeSubset = nodeSubset;
			}

			public override bool GetBool(object dataHolder)
			{
				return !this.nodeSubset.GetBool(dataHolder);
			}
		}

		/// <summary>
		/// A cage that sets the inertia of each node outside the subset to 1.0; subset nodes, and
		/// graphs without a subset provider, are left alone.
		/// </summary>
		private sealed class SubsetNodeSizer : CageShape
		{
			public SubsetNodeSizer()
			{
			}

			public void Apply(LayoutContext context, LayoutState state)
			{
				LayoutGraph graph = state.GetGraph();
				IDataAccessor nodeSubset = graph.GetDataProvider(SmartOrganicLayouter.NodeSubsetDpKey);
				if (nodeSubset != null)
				{
					for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
					{
						Node node = nc.Node;
						if (!nodeSubset.GetBool(node))
						{
							state.GetNodeState(node).SetInertia(1d);
						}
					}
				}
			}
		}

		/// <summary>
		/// Answers true for nodes that count as fixed when group bounds are computed: groups with
		/// fixed bounds, groups with fixed contents, and nodes outside the subset. The providers
		/// are read once in the constructor, so a later change under those keys does not reach an
		/// existing filter.
		/// </summary>
		internal class NodeSubsetFilter : DataAccessor
		{
			private IDataAccessor groupModes;
			private IDataAccessor nodeSubset;
			private LayoutGraph graph;
			private readonly SmartOrganicLayouter owner;

			internal NodeSubsetFilter(SmartOrganicLayouter owner, LayoutGraph graph)
			{
				this.owner = owner;
				this.graph = graph;
				this.groupModes = graph.GetDataProvider(SmartOrganicLayouter.GroupNodeModeDpKey);
				this.nodeSubset = graph.GetDataProvider(SmartOrganicLayouter.NodeSubsetDpKey);
			}

			public override bool GetBool(object dataHolder)
			{
				Node node = (Node)dataHolder;
				if (this.owner.IsGroupNodeFixed(node, this.groupModes, this.graph))
				{
					return true;
				}
				if (this.owner.IsGroupNodeFixedContents(node, this.groupModes))
				{
					return true;
				}
				// Without a subset provider only the group modes can fix a node.
				return this.nodeSubset == null ? false : !this.nodeSubset.GetBool(node);
			}
		}

		/// <summary>
		/// Wraps a bounds calculator so that fixed groups never shrink; the fixed-node accessor is
		/// either given directly or looked up under a key on each call.
		/// </summary>
		internal sealed class GroupBoundsProvider : IGroupBoundsCalculator
		{
			private readonly IGroupBoundsCalculator calculator;

			private IDataAccessor fixedNodes;

			private object fixedNodesKey;

			public GroupBoundsProvider(IGroupBoundsCalculator calculator, object fixedNodesKey)
			{
				this.fixedNodes = null;
				this.fixedNodesKey = null;
				this.fixedNodesKey = fixedNodesKey;
				this.calculator = calculator;
			}

			public GroupBoundsProvider(IGroupBoundsCalculator calculator, IDataAccessor fixedNodes)
			{
				this.fixedNodes = null;
				this.fixedNodesKey = null;
				this.fixedNodes = fixedNodes;
				this.calculator = calculator;
			}

			public RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
			{
				// With a key, the accessor is fetched from the graph on every call, so whatever
				// provider is current at that moment is used.
				if (this.fixedNodesKey != null)
				{
					this.fixedNodes = graph.GetDataProvider(this.fixedNodesKey);
				}
				// Groups that are not fixed, and every group when no accessor exists, use the
				// wrapped calculator as is.
				if (this.fixedNodes == null || !this.fixedNodes.GetBool(groupNode))
				{
					return this.calculator.CalculateBounds(graph, groupNode, children);
				}
				// A fixed empty group keeps its box; only when its width or height is 0 is its
				// size taken from the wrapped calculator and written into the layout.
				if (children.Empty)
				{
					INodeLayout layout = graph.GetLayout(groupNode);
					if (layout.Width == 0 || layout.Height == 0)
					{
						RectangleBase calculated = this.calculator.CalculateBounds(graph, groupNode, children);
						layout.SetSize(calculated.Width, calculated.Height);
					}
					return new RectangleBase.Double(layout.X, layout.Y, layout.Width, layout.Height);
				}
				// A fixed group with children gets the union of the computed bounds and its
				// current box, so it can only grow. Example: current box 0,0 100x100 and children
				// needing 50,50 to 150,150 give 0,0 150x150.
				RectangleBase bounds = this.calculator.CalculateBounds(graph, groupNode, children);
				INodeLayout groupLayout = graph.GetLayout(groupNode);
				double minX = Math.Min(bounds.X, groupLayout.X);
				double minY = Math.Min(bounds.Y, groupLayout.Y);
				double maxX = Math.Max(bounds.MaxX, groupLayout.X + groupLayout.Width);
				double maxY = Math.Max(bounds.MaxY, groupLayout.Y + groupLayout.Height);
				bounds.SetFrame(minX, minY, maxX - minX, maxY - minY);
				return bounds;
			}
		}

		/// <summary>
		/// For a group with no children, keeps the wrapped calculator's size but centers it on the
		/// group's current center. Example: center 100,100 and size 40x20 give a frame at 80,90.
		/// Groups with children go straight through.
		/// </summary>
		internal sealed class EmptyGroupBoundsCalculator : IGroupBoundsCalculator
		{
			private readonly IGroupBoundsCalculator calculator;

			public EmptyGroupBoundsCalculator(IGroupBoundsCalculator calculator)
			{
				this.calculator = calculator;
			}

			public RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
			{
				if (children.Empty)
				{
					RectangleBase bounds = this.calculator.CalculateBounds(graph, groupNode, children);
					double centerX = graph.GetCenterX(groupNode);
					double centerY = graph.GetCenterY(groupNode);
					bounds.SetFrame(centerX - bounds.Width * 0.5, centerY - bounds.Height * 0.5, bounds.Width, bounds.Height);
					return bounds;
				}
				else
				{
					return this.calculator.CalculateBounds(graph, groupNode, children);
				}
			}
		}

		/// <summary>
		/// Clock value in milliseconds, set by StartTimer after label enlargement.
		/// </summary>
		private long startTime;

		/// <summary>
		/// Numeric value of the Scope enum; with 0 the subset is ignored, and the value is also
		/// cast directly to SelectionMode for OrganicLayouter.
		/// </summary>
		private sbyte scope;

		private bool nodeSizeAware;

		private bool deterministic;

		private double minimalNodeDistance;

		private bool nodeOverlapsAllowed;

		/// <summary>
		/// Never null, since the setter rejects null; before use it is wrapped in
		/// GroupBoundsProvider and EmptyGroupBoundsCalculator.
		/// </summary>
		private IGroupBoundsCalculator groupBoundsCalculator;

		/// <summary>
		/// Supplies preprocessing, configuration and postprocessing on the layout-settings path;
		/// any value other than None forces that path.
		/// </summary>
		private OutputRestriction layoutMode;

		private bool nodeEdgeOverlapAvoided;

		private bool smartComponentLayout;

		/// <summary>
		/// Component spacing saved by ConfigureLayouter and written back by RestoreLayouter.
		/// </summary>
		private double savedComponentSpacing;

		private bool clusterNodes;

		private bool considerNodeLabels;

		/// <summary>
		/// Sizes before label enlargement, keyed by node; filled by EnlargeNodesByLabels and
		/// disposed by RestoreNodeSizes.
		/// </summary>
		private INodeMap originalNodeSizes;

		/// <summary>
		/// The group node compactness provided to the inner layouters, ranging from 0 to 1.
		/// </summary>
		public virtual double GroupNodeCompactness
		{
			get
			{
				return this.groupNodeCompactness;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentException(value + " not in [0,1]");
				}
				this.groupNodeCompactness = value;
			}
		}

		/// <summary>
		/// Controls whether the group node compactness is derived from the overall compactness.
		/// </summary>
		/// <remarks>
		/// If set to false, the value of <see cref="GroupNodeCompactness"/> is used.
		/// This feature is set to true by default.
		/// </remarks>
		public virtual bool AutomaticGroupNodeCompactionEnabled
		{
			get
			{
				return this.automaticGroupNodeCompaction;
			}
			set
			{
				this.automaticGroupNodeCompaction = value;
			}
		}

		/// <summary>
		/// When true, PerformLayout groups the graph into clusters through GroupNodeContractor for
		/// the run and removes those cluster groups afterwards.
		/// </summary>
		public virtual bool ClusterNodes
		{
			get
			{
				return this.clusterNodes;
			}
			set
			{
				this.clusterNodes = value;
			}
		}

		/// <summary>
		/// Passed to the clustering as its quality argument.
		/// </summary>
		public virtual double ClusteringQuality
		{
			get
			{
				return this.clusteringQuality;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentException("Quality must be within [0,1]");
				}
				this.clusteringQuality = value;
			}
		}

		/// <summary>
		/// When true, non-group nodes are grown to enclose their labels during LayoutCore and
		/// shrunk back afterwards, and OrganicLayouter is told to obey node sizes.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				return this.considerNodeLabels;
			}
			set
			{
				this.considerNodeLabels = value;
			}
		}

		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return this.groupBoundsCalculator;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.groupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Only read by ConfigureLayouter to choose the component packing style.
		/// </summary>
		public virtual bool SmartComponentLayout
		{
			get
			{
				return this.smartComponentLayout;
			}
			set
			{
				this.smartComponentLayout = value;
			}
		}

		/// <summary>
		/// Adds the node-edge distance element, raises the random noise, and forces the
		/// layout-settings path unless group contents are fixed.
		/// </summary>
		public virtual bool NodeEdgeOverlapAvoided
		{
			get
			{
				return this.nodeEdgeOverlapAvoided;
			}
			set
			{
				this.nodeEdgeOverlapAvoided = value;
			}
		}

		/// <summary>Prepares the component layouter for a layout run.</summary>
		protected virtual void ConfigureLayouter(LayoutGraph graph, ComponentLayouter layouter)
		{
			this.savedComponentSpacing = layouter.ComponentSpacing;
			// With scope 0 only the as-is modifier is cleared from the existing style; otherwise
			// the style is replaced by as-is, plus no-overlap and a spacing of MinimalNodeDistance
			// when overlaps are not allowed.
			if (this.smartComponentLayout)
			{
				if (this.scope == 0)
				{
					layouter.Style = layouter.Style & ~PackingStyle.ModifierAsIs;
				}
				else
				{
					PackingStyle style = PackingStyle.ModifierAsIs;
					if (!this.nodeOverlapsAllowed)
					{
						style |= PackingStyle.ModifierNoOverlap;
					}
					layouter.Style = style;
					if (!this.nodeOverlapsAllowed)
					{
						layouter.ComponentSpacing = MinimalNodeDistance;
					}
					IDataAccessor nodeSubset = graph.GetDataProvider(NodeSubsetDpKey);
					if (nodeSubset != null)
					{
						// Subset nodes and nodes outside it get different given-component values;
						// RestoreLayouter removes this provider under the same three conditions.
						graph.AddDataProvider(zaldaNia.jalsaTro.Layout.ComponentLayouter.GivenComponentDpKey, new NonFixedDataProvider(nodeSubset));
					}
				}
			}
			// The old spacing was saved at the start so RestoreLayouter can put it back. During the
			// run, spacing is raised to at least the minimal node distance.
			layouter.ComponentSpacing = Math.Max(layouter.ComponentSpacing, this.minimalNodeDistance);
		}

		public override void PerformLayout(LayoutGraph layoutGraph)
		{
			// These maps hold the result of MarkMovableElements and are disposed in the finally
			// block.
			IEdgeMap movableEdges = layoutGraph.CreateEdgeMap();
			INodeMap movableNodes = layoutGraph.CreateNodeMap();
			MarkMovableElements(layoutGraph, movableEdges, movableNodes, (int)this.scope);
			Node referenceNode = null;
			Point2D referenceCenter = null;
			// The first fixed node in cursor order becomes the anchor; its center is recorded so
			// the whole result can be shifted back afterwards. With no fixed node there is no
			// shift.
			for (INodeCursor nc = layoutGraph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node node = nc.Node;
				if (!movableNodes.GetBool(node))
				{
					referenceNode = node;
					referenceCenter = layoutGraph.GetCenter(node);
					break;
				}
			}
			GroupNodeContractor contractor = null;
			// Contraction happens before the component layouter is configured, so the cluster
			// nodes exist for the whole base run.
			if (this.clusterNodes)
			{
				contractor = new GroupNodeContractor(this, layoutGraph);
				contractor.Contract(movableNodes);
			}
			ComponentLayouter componentLayouter = null;
			if (this.ComponentStage is ComponentLayouter)
			{
				componentLayouter = (ComponentLayouter)this.ComponentStage;
				ConfigureLayouter(layoutGraph, componentLayouter);
			}
			IDataAccessor addedScopeProvider = null;
			if (ParallelEdgeLayouterEnabled && this.ParallelEdgeStage is ParallelEdgeLayouter)
			{
				// The movable-edge map is installed only when no scope provider exists, and only
				// then removed again.
				if (layoutGraph.GetDataProvider(ParallelEdgeLayouter.ScopeDpKey) == null)
				{
					addedScopeProvider = movableEdges;
					layoutGraph.AddDataProvider(ParallelEdgeLayouter.ScopeDpKey, movableEdges);
				}
			}
			DataAccessor selfLoopProvider = null;
			if (SelfLoopLayouterEnabled && this.SelfLoopStage is SelfLoopLayouter)
			{
				// As with the scope key, the self-loop provider is added only if the key is free,
				// so a caller's own provider is never replaced or removed.
				if (layoutGraph.GetDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutDpKey) == null)
				{
					selfLoopProvider = new SelfLoopEdgeProvider(movableNodes);
					layoutGraph.AddDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutDpKey, selfLoopProvider);
				}
			}
			try
			{
				base.PerformLayout(layoutGraph);
			}
			finally
			{
				// These restore steps run even when the layout throws.
				if (componentLayouter != null)
				{
					RestoreLayouter(layoutGraph, componentLayouter);
				}
				if (addedScopeProvider != null)
				{
					layoutGraph.RemoveDataProvider(ParallelEdgeLayouter.ScopeDpKey);
				}
				if (selfLoopProvider != null)
				{
					layoutGraph.RemoveDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutDpKey);
				}
				layoutGraph.DisposeEdgeMap(movableEdges);
				layoutGraph.DisposeNodeMap(movableNodes);
				// This runs after movableNodes is disposed; the swapper then brings back the
				// original subset provider.
				if (this.clusterNodes)
				{
					contractor.Restore();
				}
				// The whole graph is moved by the anchor's drift so fixed nodes land where they
				// were. Example: anchor center 100,50 before and 130,40 after gives dx -30 and dy
				// 10.
				if (referenceNode != null)
				{
					double dx = referenceCenter.XValue - layoutGraph.GetCenterX(referenceNode);
					double dy = referenceCenter.YValue - layoutGraph.GetCenterY(referenceNode);
					if (dx != 0 || dy != 0)
					{
						LayoutHelper.MoveSubgraph(layoutGraph, layoutGraph.CreateNodeCursor(), dx, dy);
					}
				}
			}
		}

		/// <summary>Restores the component layouter after a layout run.</summary>
		protected virtual void RestoreLayouter(LayoutGraph graph, ComponentLayouter layouter)
		{
			// This removes the given-component provider only in the case where ConfigureLayouter
			// added it.
			if (this.smartComponentLayout && this.scope != 0 && graph.GetDataProvider(NodeSubsetDpKey) != null)
			{
				graph.RemoveDataProvider(zaldaNia.jalsaTro.Layout.ComponentLayouter.GivenComponentDpKey);
			}
			// Spacing is restored unconditionally from the value saved in ConfigureLayouter.
			layouter.ComponentSpacing = this.savedComponentSpacing;
		}

		/// <summary>
		/// Any non-null graph is accepted.
		/// </summary>
		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return !(graph == null);
		}

		/// <summary>Enlarges all non-group nodes so that they enclose their labels and stores their original sizes.</summary>
		private void EnlargeNodesByLabels(LayoutGraph graph)
		{
			if (this.considerNodeLabels)
			{
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				// The map is created only when labels are considered, matching RestoreNodeSizes,
				// which disposes it under the same flag.
				this.originalNodeSizes = graph.CreateNodeMap();
				for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (hierarchy.IsGroupNode(node))
					{
						continue;
					}
					RectangleD bounds = graph.GetBounds(node);
					INodeLabelLayout[] labels = graph.GetNodeLabelLayouts(node);
					for (int i = 0; i < labels.Length; i++)
					{
						// The union starts from the node bounds and adds each label box in turn.
						bounds = Union(bounds, labels[i].Box);
					}
					// The size is stored before any change, and only for nodes that are enlarged,
					// which is how RestoreNodeSizes knows which nodes to touch.
					this.originalNodeSizes.Set(node, graph.GetSize(node));
					Point2D center = graph.GetCenter(node);
					// Half-sizes are measured from the fixed center to the farthest label edge, so
					// the node stays centered. The small epsilon protects the ceiling from rounding
					// errors. Example: center 50 with the union spanning 10..95 gives half-width
					// 45, and the new width is 90.
					double halfWidth = Math.Ceiling(Math.Max(center.X - bounds.X, bounds.X + bounds.Width - center.X) - 0.00001);
					double halfHeight = Math.Ceiling(Math.Max(center.Y - bounds.Y, bounds.Y + bounds.Height - center.Y) - 0.00001);
					graph.SetSize(node, 2 * halfWidth, 2 * halfHeight);
					graph.SetCenter(node, center);
				}
				hierarchy.Dispose();
			}
		}

		/// <summary>Restores the original node sizes for all nodes that were enlarged.</summary>
		private void RestoreNodeSizes(LayoutGraph graph)
		{
			if (this.considerNodeLabels)
			{
				for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					// Groups and nodes that did not exist at enlargement have no entry and are
					// skipped; the center is kept, so each node shrinks around it.
					if (this.originalNodeSizes.Get(node) != null)
					{
						Point2D center = graph.GetCenter(node);
						graph.SetSize(node, (Dimension2D)this.originalNodeSizes.Get(node));
						graph.SetCenter(node, center);
					}
				}
				graph.DisposeNodeMap(this.originalNodeSizes);
			}
		}

		/// <summary>
		/// Returns the other rectangle when one is null; otherwise the smallest rectangle covering
		/// both.
		/// </summary>
		private RectangleD Union(RectangleD first, RectangleD second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			double minX = Math.Min(first.X, second.X);
			double maxX = Math.Max(first.X + first.Width, second.X + second.Width);
			double minY = Math.Min(first.Y, second.Y);
			double maxY = Math.Max(first.Y + first.Height, second.Y + second.Height);
			return new RectangleD(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Builds a hashed copy of the subset in which every descendant of a fixed-contents group
		/// is false, so those contents stay in place. When groupFixMode is 2,
		/// IsGroupNodeFixedContents holds for every group, so the descendants of every group are
		/// cleared. A group's own value is kept.
		/// </summary>
		private IDataAccessor CreateNodeSubset(LayoutGraph graph, IDataAccessor nodeSubset)
		{
			GroupHierarchy hierarchy = new GroupHierarchy(graph);
			INodeMap handled = MapFactory.CreateHashedNodeMap();
			INodeMap result = MapFactory.CreateHashedNodeMap();
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node node = nc.Node;
				result.SetBool(node, nodeSubset.GetBool(node));
			}
			IDataAccessor groupModes = graph.GetDataProvider(GroupNodeModeDpKey);
			for (INodeCursor gc = graph.CreateNodeCursor(); gc.Ok; gc.Next())
			{
				Node group = gc.Node;
				if (!hierarchy.IsGroupNode(group))
				{
					continue;
				}
				if (!this.IsGroupNodeFixedContents(group, groupModes))
				{
					continue;
				}
				// A nested group already cleared as a descendant is skipped, since its contents
				// were cleared together with its ancestor's.
				if (handled.GetBool(group))
				{
					continue;
				}
				NodeList descendants = hierarchy.GetDescendants(group);
				for (INodeCursor dc = descendants.Nodes(); dc.Ok; dc.Next())
				{
					Node descendant = dc.Node;
					result.SetBool(descendant, false);
					handled.SetBool(descendant, true);
				}
			}
			hierarchy.Dispose();
			return result;
		}

		/// <summary>
		/// In mode 2 this answers true for every node without reading the map; otherwise the mode
		/// is compared by reference with the fix-contents constant, so only that exact object
		/// matches.
		/// </summary>
		internal bool IsGroupNodeFixedContents(Node node, IDataAccessor groupModes)
		{
			if (this.groupFixMode == 2)
			{
				return true;
			}
			if (groupModes == null)
			{
				return false;
			}
			return groupModes.Get(node) == GroupNodeModeFixContents;
		}

		/// <summary>
		/// In mode 3 the answer comes from the fixed-bounds map that AnalyzeGroupNodeModes
		/// registered, and without that map every node counts as fixed; in other modes the mode is
		/// compared by reference with the fix-bounds constant.
		/// </summary>
		internal bool IsGroupNodeFixed(Node node, IDataAccessor groupModes, LayoutGraph graph)
		{
			if (this.groupFixMode == 3)
			{
				IDataAccessor fixedGroups = graph.GetDataProvider(FixedGroupBoundsListener.FixedBoundsDpKey);
				if (fixedGroups == null)
				{
					return true;
				}
				return fixedGroups.GetBool(node);
			}
			if (groupModes == null)
			{
				return false;
			}
			return groupModes.Get(node) == GroupNodeModeFixBounds;
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			// Group modes are analyzed first because groupFixMode and the providers registered
			// there steer every later phase; CleanUpGroupModes undoes both at the end.
			AnalyzeGroupNodeModes(graph);
			EnlargeNodesByLabels(graph);
			// The timer starts after label enlargement, so that step does not count against the
			// duration.
			StartTimer();
			bool flat = GroupHierarchy.IsFlat(graph);
			IDataAccessor nodeSubset = graph.GetDataProvider(NodeSubsetDpKey);
			// With scope 0 the subset provider is removed for the run; for a grouped graph it is
			// replaced by a copy that also fixes the contents of fixed-contents groups. The
			// original provider is put back near the end.
			if (nodeSubset != null)
			{
				if (this.scope == 0)
				{
					graph.RemoveDataProvider(NodeSubsetDpKey);
				}
				else if (!flat)
				{
					graph.AddDataProvider(NodeSubsetDpKey, CreateNodeSubset(graph, nodeSubset));
				}
			}
			RoundBasedLayouter quickLayouter = CreateRoundBasedLayouter();
			// The quick round-based pass runs only with scope 0 and only when the graph is flat or
			// no group is fixed.
			if (quickLayouter != null && (flat || this.groupFixMode == 1))
			{
				ConfigureRoundBasedLayouter(quickLayouter);
				quickLayouter.PerformLayout(graph);
				// For grouped graphs the empty-group remover then runs with no core layouter and
				// the wrapped bounds calculator, so fixed groups do not shrink.
				if (!flat)
				{
					IDataAccessor fixedNodes = new NodeSubsetFilter(this, graph);
					new EmptyGroupRemover(null, new EmptyGroupBoundsCalculator(new GroupBoundsProvider(GroupBoundsCalculator, fixedNodes))).PerformLayout(graph);
				}
			}
			// Refinement runs only while time remains and when more than a tenth of the budget is
			// meant for quality.
			if (!IsTimeExceeded() && this.quality_time_ratio > 0.1)
			{
				if (UsesLayoutSettings())
				{
					ILayoutSettings settings = CreateLayoutSettings(graph);
					if (settings != null)
					{
						this.layoutMode.ApplyPreprocessing(settings, graph);
						settings.SetRandomizing(false);
						// Edges in the parallel-edge scope have their paths reset before the
						// settings run.
						IDataAccessor scopeEdges = graph.GetDataProvider(ParallelEdgeLayouter.ScopeDpKey);
						if (scopeEdges != null)
						{
							for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
							{
								if (scopeEdges.GetBool(ec.Edge))
								{
									LayoutHelper.ResetPath(graph, ec.Edge);
								}
							}
						}
						// In mode 2 with groups, the settings reach top-level nodes only, through
						// a multiplexer inside an empty-group remover whose bounds calculator
						// keeps each group's box; the earlier multiplexer provider is put back, or
						// the key removed, in the finally block.
						if (this.groupFixMode != 2 || GroupHierarchy.IsFlat(graph))
						{
							settings.PerformLayout(graph);
						}
						else
						{
							GroupHierarchy hierarchy = new GroupHierarchy(graph);
							NodeSet topLevelNodes = new NodeSet(hierarchy.GetChildren(hierarchy.Root));
							hierarchy.Dispose();
							LayoutMultiplexer multiplexer = new LayoutMultiplexer();
							IDataAccessor previousLayouters = graph.GetDataProvider(LayoutMultiplexer.LayouterDpKey);
							graph.AddDataProvider(LayoutMultiplexer.LayouterDpKey, new GroupLayouterProvider(topLevelNodes, settings));
							EmptyGroupRemover remover = new EmptyGroupRemover(multiplexer);
							remover.GroupBoundsCalculator = new NodeBoundsCalculator();
							try
							{
								remover.PerformLayout(graph);
							}
							finally
							{
								if (previousLayouters != null)
								{
									graph.AddDataProvider(LayoutMultiplexer.LayouterDpKey, previousLayouters);
								}
								else
								{
									graph.RemoveDataProvider(LayoutMultiplexer.LayouterDpKey);
								}
							}
						}
						if (!flat)
						{
							IDataAccessor fixedNodes = new NodeSubsetFilter(this, graph);
							new EmptyGroupRemover(null, new EmptyGroupBoundsCalculator(new GroupBoundsProvider(GroupBoundsCalculator, fixedNodes))).PerformLayout(graph);
						}
						this.layoutMode.ApplyPostprocessing(settings, graph);
					}
				}
				else
				{
					// Otherwise an OrganicLayouter refines the layout, with NodeSubsetFilter
					// deciding which groups keep their bounds.
					OrganicLayouter organicLayouter = CreateOrganicLayouter();
					if (organicLayouter != null)
					{
						IDataAccessor fixedNodes = new NodeSubsetFilter(this, graph);
						ConfigureOrganicLayouter(organicLayouter, fixedNodes);
						organicLayouter.PerformLayout(graph);
					}
				}
			}
			if (!this.nodeOverlapsAllowed)
			{
				// Outside scope 0, nodes not in the subset are marked fixed for the shuffle
				// layouter; the key is removed again at the end of this block.
				if (this.scope != 0)
				{
					IDataAccessor subset = graph.GetDataProvider(NodeSubsetDpKey);
					if (subset != null)
					{
						graph.AddDataProvider(ShuffleLayouter.FixedNodeDpKey, new NegatedNodeSubsetProvider(subset));
					}
				}
				// Flat graphs use the shuffle layouter when the scope is not 0 and a random
				// overlap remover otherwise; grouped graphs always shuffle inside an empty-group
				// remover.
				if (flat)
				{
					if (this.scope != 0)
					{
						ShuffleLayouter shuffleLayouter = new ShuffleLayouter();
						shuffleLayouter.BarycenterModeActive = false;
						shuffleLayouter.HorizontalOverlapCriterium = NodeIntersectionMode.LessMovement;
						shuffleLayouter.MinimalNodeDistance = this.minimalNodeDistance;
						shuffleLayouter.SimpleModeActive = false;
						shuffleLayouter.PerformLayout(graph);
					}
					else
					{
						// A fixed seed of 42 makes the overlap removal repeatable in deterministic
						// mode.
						ExtendedRandom random = this.deterministic ? new ExtendedRandom(42L) : new ExtendedRandom();
						OverlapRemover overlapRemover = new OverlapRemover(random, this.minimalNodeDistance);
						overlapRemover.PerformLayout(graph);
					}
				}
				else
				{
					ShuffleLayouter shuffleLayouter = new ShuffleLayouter();
					if (this.scope != 0)
					{
						shuffleLayouter.BarycenterModeActive = false;
					}
					shuffleLayouter.HorizontalOverlapCriterium = NodeIntersectionMode.LessMovement;
					shuffleLayouter.MinimalNodeDistance = this.minimalNodeDistance;
					shuffleLayouter.SimpleModeActive = false;
					IDataAccessor fixedNodes = new NodeSubsetFilter(this, graph);
					new EmptyGroupRemover(shuffleLayouter, new EmptyGroupBoundsCalculator(new GroupBoundsProvider(GroupBoundsCalculator, fixedNodes))).PerformLayout(graph);
				}
				if (this.scope != 0)
				{
					graph.RemoveDataProvider(ShuffleLayouter.FixedNodeDpKey);
				}
			}
			if (nodeSubset != null)
			{
				graph.AddDataProvider(NodeSubsetDpKey, nodeSubset);
			}
			// Group mode cleanup runs before the sizes are restored; both only undo what
			// LayoutCore set up.
			CleanUpGroupModes(graph);
			RestoreNodeSizes(graph);
		}

		private void CleanUpGroupModes(LayoutGraph graph)
		{
			// Removes the one provider AnalyzeGroupNodeModes added for the current mode; mode 1
			// added none.
			switch (this.groupFixMode)
			{
				case 2:
					graph.RemoveDataProvider(OrganicLayouter.FixedGroupNodesDpKey);
					break;
				case 3:
					graph.RemoveDataProvider(FixedGroupBoundsListener.FixedBoundsDpKey);
					break;
			}
			this.groupFixMode = 1;
		}

		/// <summary>
		/// Writes true for movable nodes and edges. Each node gets a code in fixation: 0 movable, 1
		/// fixed, or the index of its outermost fixed-contents ancestor plus 2.
		/// </summary>
		private static void MarkMovableElements(LayoutGraph graph, IDataWriter edgeWriter, IDataWriter nodeWriter, int scopeValue)
		{
			IDataAccessor nodeSubset = graph.GetDataProvider(NodeSubsetDpKey);
			IDataAccessor groupModes = graph.GetDataProvider(GroupNodeModeDpKey);
			if (groupModes != null || nodeSubset != null)
			{
				// The array starts at 0 for all nodes, so with scope 0 or no subset the subset
				// fixes nothing.
				int[] fixation = new int[graph.N];
				if (nodeSubset != null && scopeValue != 0)
				{
					// Scope 1 also frees nodes near the subset: BFS layers start at the subset,
					// and any node with a layer from 0 to 4 moves. Example: a node three edges
					// away has layer 3 and moves; one six edges away, or an unreachable one with a
					// negative layer, is fixed.
					if (scopeValue == 1)
					{
						int[] layers = new int[graph.N];
						INodeMap layerMap = MapFactory.CreateIndexNodeMap(layers);
						Bfs.ComputeLayers(graph, nodeSubset, layerMap);
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
						{
							bool inSubset = nodeSubset.GetBool(nc.Node);
							int layer = layers[nc.Node.Index];
							fixation[nc.Node.Index] = inSubset || (layer >= 0 && layer < 5) ? 0 : 1;
						}
					}
					else
					{
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
						{
							bool inSubset = nodeSubset.GetBool(nc.Node);
							fixation[nc.Node.Index] = inSubset ? 0 : 1;
						}
					}
				}
				if (GroupHierarchy.HasGroupingData(graph))
				{
					GroupHierarchy hierarchy = new GroupHierarchy(graph);
					try
					{
						int fixedContentsCount = 0;
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
						{
							Node group = nc.Node;
							if (!hierarchy.IsGroupNode(group))
							{
								continue;
							}
							// A fix-bounds group is marked movable when it lies in scope and fixed
							// otherwise; fix-contents groups are only counted here.
							bool inScope = (scopeValue == 0 || nodeSubset == null) ? true : nodeSubset.GetBool(group);
							object mode = groupModes != null ? groupModes.Get(group) : null;
							if (mode == null)
							{
								mode = GroupNodeModeNormal;
							}
							if (mode == GroupNodeModeFixContents && inScope)
							{
								fixedContentsCount++;
							}
							if (mode == GroupNodeModeFixBounds)
							{
								fixation[group.Index] = inScope ? 0 : 1;
							}
						}
						// The second pass walks each node's ancestors to find the outermost
						// fixed-contents group, so all nodes in one fixed block share a code;
						// adding 2 keeps these codes apart from 0 and 1. Example: nodes under a
						// group with index 7 get 9.
						if (fixedContentsCount > 0)
						{
							for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
							{
								Node node = nc.Node;
								Node parent = hierarchy.GetParent(node);
								Node outermostFixed = null;
								while (parent != hierarchy.Root)
								{
									if (groupModes.Get(parent) == GroupNodeModeFixContents)
									{
										outermostFixed = parent;
									}
									parent = hierarchy.GetParent(parent);
								}
								if (outermostFixed != null)
								{
									fixation[node.Index] = outermostFixed.Index + 2;
								}
							}
						}
					}
					finally
					{
						hierarchy.Dispose();
					}
				}
				// An edge is fixed only when both ends carry the same nonzero code, that is, both
				// are fixed or both lie in the same fixed block; an edge with a movable end, or
				// between different blocks, moves.
				for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					int sourceFixation = fixation[edge.Source.Index];
					int targetFixation = fixation[edge.Target.Index];
					if (sourceFixation == 0 || targetFixation == 0)
					{
						edgeWriter.SetBool(edge, true);
					}
					else if (sourceFixation == targetFixation)
					{
						edgeWriter.SetBool(edge, false);
					}
					else
					{
						edgeWriter.SetBool(edge, true);
					}
				}
				for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				{
					nodeWriter.SetBool(nc.Node, fixation[nc.Node.Index] == 0);
				}
			}
			else
			{
				// Without either provider every edge and node is movable.
				for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
				{
					edgeWriter.SetBool(ec.Edge, true);
				}
				for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
				{
					nodeWriter.SetBool(nc.Node, true);
				}
			}
		}

		private void AnalyzeGroupNodeModes(LayoutGraph graph)
		{
			// Starts from mode 1, then counts fix-contents groups in scope and fix-bounds groups
			// in any scope.
			this.groupFixMode = 1;
			IDataAccessor nodeSubset = graph.GetDataProvider(NodeSubsetDpKey);
			IDataAccessor groupModes = graph.GetDataProvider(GroupNodeModeDpKey);
			if ((groupModes != null || nodeSubset != null) && GroupHierarchy.HasGroupingData(graph))
			{
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				try
				{
					int fixedContentsCount = 0;
					int fixedBoundsCount = 0;
					for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
					{
						Node group = nc.Node;
						if (!hierarchy.IsGroupNode(group))
						{
							continue;
						}
						bool inScope = (this.scope == 0 || nodeSubset == null) ? true : nodeSubset.GetBool(group);
						object mode = groupModes != null ? groupModes.Get(group) : null;
						if (mode == null)
						{
							mode = GroupNodeModeNormal;
						}
						if (mode == GroupNodeModeFixContents && inScope)
						{
							fixedContentsCount++;
						}
						if (mode == GroupNodeModeFixBounds)
						{
							fixedBoundsCount++;
						}
					}
					// Fixed bounds take precedence: a single fix-bounds group sets mode 3 and
					// registers a map of all fix-bounds groups, and mode 2 is used only when there
					// are none.
					if (fixedBoundsCount > 0)
					{
						INodeMap fixedBoundsGroups = MapFactory.CreateHashedNodeMap();
						this.groupFixMode = 3;
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
						{
							Node group = nc.Node;
							if (hierarchy.IsGroupNode(group) && groupModes.Get(group) == GroupNodeModeFixBounds)
							{
								fixedBoundsGroups.SetBool(group, true);
							}
						}
						graph.AddDataProvider(FixedGroupBoundsListener.FixedBoundsDpKey, fixedBoundsGroups);
					}
					else if (fixedContentsCount > 0)
					{
						this.groupFixMode = 2;
						INodeMap fixedContentsGroups = MapFactory.CreateHashedNodeMap();
						for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
						{
							Node group = nc.Node;
							if (!hierarchy.IsGroupNode(group))
							{
								continue;
							}
							// Only groups in scope enter the fixed-contents map, using the same
							// scope test as the counting loop.
							if (this.scope == 0 || nodeSubset == null || nodeSubset.GetBool(group))
							{
								if (groupModes.Get(group) == GroupNodeModeFixContents)
								{
									fixedContentsGroups.SetBool(group, true);
								}
							}
						}
						graph.AddDataProvider(OrganicLayouter.FixedGroupNodesDpKey, fixedContentsGroups);
					}
				}
				finally
				{
					hierarchy.Dispose();
				}
			}
		}

		private bool UsesLayoutSettings()
		{
			// Checks in order: any output restriction or mode 3 needs settings, mode 2 never uses
			// them, and otherwise node-edge overlap avoidance decides.
			bool restricted = this.layoutMode != OutputRestriction.None;
			if (restricted)
			{
				return true;
			}
			if (this.groupFixMode == 3)
			{
				return true;
			}
			if (this.groupFixMode == 2)
			{
				return false;
			}
			return this.nodeEdgeOverlapAvoided;
		}

		private EdgeRepulsionElement CreateNodeEdgeDistanceElement()
		{
			NodeEdgeDistance distance = new NodeEdgeDistance();
			distance.SetEnabled(true);
			distance.SetMinimalDistance(this.preferredMinimalNodeDistance);
			EdgeRepulsionElement element = new EdgeRepulsionElement(distance, EdgeRepulsionElement.DefaultMode, 0d, 50d);
			element.SetMode(EdgeRepulsionElement.DefaultMode);
			// The weight starts at 0; CreateLayoutSettings replaces it with the listener's edge
			// repulsion weight.
			element.SetWeight(0d);
			return element;
		}

		private ILayoutSettings CreateLayoutSettings(LayoutGraph graph)
		{
			ILayoutSettings settings = new ILayoutSettings(false);
			settings.DisableAllLayouters();
			// With a non-zero scope the cage raises the inertia of nodes outside the subset.
			if (this.scope != 0)
			{
				CageShape cage = new SubsetNodeSizer();
				settings.SetCage(cage);
			}
			DefaultLayoutListener listener;
			if (GroupHierarchy.IsFlat(graph))
			{
				listener = new DefaultLayoutListener();
			}
			else
			{
				listener = new GroupedLayoutListener();
				// The fixed-bounds listener is added only for grouped graphs in mode 3.
				if (this.groupFixMode == 3)
				{
					settings.AddListener(new FixedGroupBoundsListener());
				}
			}
			listener.SetCompactness(this.compactness);
			settings.AddListener(listener);
			settings.SetPadWidth(PreferredEdgeLength);
			settings.SetPadHeight(PreferredEdgeLength);
			settings.SetDeterministic(this.deterministic);
			LayoutScheduler scheduler = settings.GetScheduler();
			// Example with defaults: 30000 ms × 0.6 × 0.8 = 14400 ms.
			scheduler.SetMaximumDuration((long)Math.Round(this.maximum_duration * this.quality_time_ratio * 0.8));
			double ratio = this.quality_time_ratio;
			// A higher ratio lowers the initial and decrease factors. Example at ratio 0.6:
			// without avoidance 0.249 and 0.123, with it 0.258 and 0.126; with avoidance the
			// random noise is also multiplied by 10.
			if (this.nodeEdgeOverlapAvoided)
			{
				scheduler.SetInitialFactor(0.6 - 0.57 * ratio);
				scheduler.SetDecreaseFactor(0.3 - 0.29 * ratio);
				listener.SetRandomNoiseAmount(listener.GetRandomNoiseAmount() * 10d);
			}
			else
			{
				scheduler.SetInitialFactor(0.6 - 0.585 * ratio);
				scheduler.SetDecreaseFactor(0.3 - 0.295 * ratio);
			}
			this.layoutMode.Configure(settings);
			if (this.nodeEdgeOverlapAvoided)
			{
				EdgeRepulsionElement element = CreateNodeEdgeDistanceElement();
				element.SetWeight(listener.GetEdgeRepulsionWeight());
				settings.AddElement(element);
			}
			return settings;
		}

		private void StartTimer()
		{
			this.startTime = MathUtils.CurrentTimeMillis();
		}

		/// <summary>
		/// True once more than maximum_duration milliseconds have passed since StartTimer; with a
		/// duration of 0, any elapsed millisecond exceeds it.
		/// </summary>
		private bool IsTimeExceeded()
		{
			return MathUtils.CurrentTimeMillis() - this.startTime > this.maximum_duration;
		}

		private RoundBasedLayouter CreateRoundBasedLayouter()
		{
			// Returning null for a non-zero scope makes LayoutCore skip the quick pass.
			if (this.scope != 0)
			{
				return null;
			}
			RoundBasedLayouter layouter = new RoundBasedLayouter();
			layouter.Deterministic = this.deterministic;
			return layouter;
		}

		private OrganicLayouter CreateOrganicLayouter()
		{
			return new OrganicLayouter();
		}

		private void ConfigureRoundBasedLayouter(RoundBasedLayouter layouter)
		{
			layouter.DisableAllLayouters();
			// The component layouter of the inner layouter is enabled here only when this
			// layouter's own component stage is off.
			if (!ComponentLayouterEnabled)
			{
				layouter.ComponentLayouterEnabled = true;
			}
			layouter.AddLeadingStage(new GroupEdgeLayoutStage());
			// Smart initial placement is used whenever any share of time goes to quality.
			layouter.SmartInitialPlacement = this.quality_time_ratio > 0.0;
			layouter.PreferredEdgeLength = (int)Math.Round(this.preferredEdgeLength);
			layouter.Deterministic = this.deterministic;
			layouter.NodeSizeAware = this.nodeSizeAware;
			if (this.quality_time_ratio > 0.1)
			{
				// Example at 0.6: final rounds 2 + round(4.8) = 7 and rounds 8 + round(13.2) = 21.
				layouter.FinalRounds = 2 + (int)Math.Round(this.quality_time_ratio * 8);
				layouter.Rounds = 8 + (int)Math.Round(this.quality_time_ratio * 22);
				layouter.InitialTemperature = 15;
			}
			else
			{
				// At or below 0.1 no refinement follows, so the round counts rise steeply with the
				// ratio. Example at 0.05: final rounds 2 + 14 = 16 and rounds 25 + 46 = 71; at 0.1
				// they reach 30 and 117.
				layouter.FinalRounds = 2 + (int)Math.Round(28 * this.quality_time_ratio / 0.1);
				layouter.Rounds = 25 + (int)Math.Round(92 * this.quality_time_ratio / 0.1);
				layouter.InitialTemperature = 15;
			}
		}

		private void ConfigureOrganicLayouter(OrganicLayouter layouter, IDataAccessor fixedNodes)
		{
			layouter.DisableAllLayouters();
			layouter.PreferredEdgeLength = (int)Math.Round(this.preferredEdgeLength);
			layouter.SubgraphPlacement = InitialPlacement.AsIs;
			layouter.ComponentMode = SelectionMode.All;
			layouter.ActivateTreeBeautifier = false;
			layouter.ActivateDeterministicMode = this.deterministic;
			// The component mode comes from the scope, cast from its stored value.
			layouter.ComponentMode = (SelectionMode)this.scope;
			// Compactness picks gravity, attraction, repulsion and group compactness from fixed
			// bands; only exactly 0 zeroes all forces, and only exactly 1 reaches gravity 4.
			// Example: the default 0.5 falls in [0.5,0.6) and gives gravity 0, attraction 2,
			// repulsion 1 and group compactness 0.4.
			if (this.compactness == 0.0)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 0;
				layouter.Repulsion = 0;
				layouter.GroupNodeCompactness = 0;
			}
			else if (this.compactness < 0.2)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 1;
				layouter.Repulsion = 0;
				layouter.GroupNodeCompactness = 0.1;
			}
			else if (this.compactness < 0.4)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 1;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.2;
			}
			else if (this.compactness < 0.5)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 1;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.3;
			}
			else if (this.compactness < 0.6)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 2;
				layouter.Repulsion = 1;
				layouter.GroupNodeCompactness = 0.4;
			}
			else if (this.compactness < 0.7)
			{
				layouter.GravityFactor = 0.0;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 0.8;
			}
			else if (this.compactness < 0.8)
			{
				layouter.GravityFactor = 0.1;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			else if (this.compactness < 0.9)
			{
				layouter.GravityFactor = 0.3;
				layouter.Attraction = 2;
				layouter.Repulsion = 2;
				layouter.GroupNodeCompactness = 1;
			}
			else if (this.compactness < 1)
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
			// With automatic compaction off, the configured group compactness replaces the band's
			// value.
			if (!this.AutomaticGroupNodeCompactionEnabled)
			{
				layouter.GroupNodeCompactness = this.GroupNodeCompactness;
			}
			layouter.ObeyNodeSize = this.nodeSizeAware || this.considerNodeLabels;
			// Example with defaults: duration 14400 ms, final temperature 1.4, iteration factor 1
			// + 0.36 × 100 = 37.
			layouter.MaximumDuration = (long)Math.Round(this.maximum_duration * this.quality_time_ratio * 0.8);
			layouter.FinalTemperature = 2 - this.quality_time_ratio;
			layouter.IterationFactor = 1 + this.quality_time_ratio * this.quality_time_ratio * 100;
			// Empty groups are centered where they were, and groups reported fixed by the given
			// accessor never shrink.
			layouter.GroupBoundsCalculator = new EmptyGroupBoundsCalculator(new GroupBoundsProvider(this.GroupBoundsCalculator, fixedNodes));
		}

		/// <summary>
		/// Controls the amount of time spent for optimization, ranging from 0 to 1.
		/// </summary>
		/// <remarks>
		/// The default setting for the quality-time ratio is 0.6.
		/// </remarks>
		public virtual double QualityTimeRatio
		{
			get
			{
				return this.quality_time_ratio;
			}
			// Values of 0.1 or less skip the refinement phase in LayoutCore and switch to the
			// other round formulas.
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentException("Ratio must lie within [0,1]");
				}
				this.quality_time_ratio = value;
			}
		}

		/// <summary>
		/// Controls the maximum duration in milliseconds.
		/// </summary>
		public virtual long MaximumDuration
		{
			get
			{
				return this.maximum_duration;
			}
			// Zero is accepted; it makes IsTimeExceeded true after the first elapsed millisecond.
			set
			{
				if (value < 0)
				{
					throw new System.ArgumentException("Maximum duration must be non-negative.");
				}
				else
				{
					this.maximum_duration = value;
				}
			}
		}

		/// <summary>
		/// Controls which elements are influenced by the layout.
		/// </summary>
		public virtual Scope Scope
		{
			get
			{
				return (Scope)this.scope;
			}
			// Stored as its numeric value in a signed byte; this class singles out only 0 and 1.
			set
			{
				this.scope = (sbyte)value;
			}
		}

		/// <summary>
		/// Determines the compactness of the overall layout result, ranging from 0 to 1.
		/// </summary>
		/// <remarks>
		/// The default setting is 0.5.
		/// </remarks>
		public virtual double Compactness
		{
			get
			{
				return this.compactness;
			}
			set
			{
				if (value < 0 || value > 1)
				{
					throw new System.ArgumentException("Compactness must lie within [0,1]");
				}
				this.compactness = value;
			}
		}

		/// <summary>
		/// Determines the preferred length of edges.
		/// </summary>
		public virtual double PreferredEdgeLength
		{
			get
			{
				return this.preferredEdgeLength;
			}
			// Not validated, and does not change the preferred minimal node distance; it is
			// rounded to an integer for the inner layouters and used as the pad width and height
			// of the settings.
			set
			{
				this.preferredEdgeLength = value;
			}
		}

		/// <summary>
		/// Controls the preferred distance of close nodes.
		/// </summary>
		public virtual double PreferredMinimalNodeDistance
		{
			get
			{
				return this.preferredMinimalNodeDistance;
			}
			// Only read by the node-edge distance element.
			set
			{
				this.preferredMinimalNodeDistance = value;
			}
		}

		/// <summary>
		/// Determines whether node sizes are respected.
		/// </summary>
		public virtual bool NodeSizeAware
		{
			get
			{
				return this.nodeSizeAware;
			}
			// Passed to the round-based layouter; OrganicLayouter also obeys node size when labels
			// are considered.
			set
			{
				this.nodeSizeAware = value;
			}
		}

		/// <summary>
		/// Gets/sets the deterministic mode of this algorithm.
		/// </summary>
		public virtual bool Deterministic
		{
			get
			{
				return this.deterministic;
			}
			// Fixes the overlap remover's seed and is passed to every inner layouter and the
			// settings.
			set
			{
				this.deterministic = value;
			}
		}

		/// <summary>
		/// Determines the minimal distance of close nodes.
		/// </summary>
		public virtual double MinimalNodeDistance
		{
			get
			{
				return this.minimalNodeDistance;
			}
			// Raises the component spacing during the run and sets the spacing for overlap
			// removal.
			set
			{
				this.minimalNodeDistance = value;
			}
		}

		/// <summary>
		/// Determines whether nodes may overlap.
		/// </summary>
		public virtual bool NodeOverlapsAllowed
		{
			get
			{
				return this.nodeOverlapsAllowed;
			}
			// When false, LayoutCore ends with an overlap-removal pass and the smart component
			// layout adds the no-overlap modifier.
			set
			{
				this.nodeOverlapsAllowed = value;
			}
		}

		/// <summary>
		/// Determines how the output of the layout is restricted.
		/// </summary>
		/// <remarks>
		/// Default is <see cref="OutputRestriction"/>.None.
		/// </remarks>
		public virtual OutputRestriction LayoutMode
		{
			get
			{
				return this.layoutMode;
			}
			// Not validated; any value other than None forces the layout-settings path.
			set
			{
				this.layoutMode = value;
			}
		}
	}
}
