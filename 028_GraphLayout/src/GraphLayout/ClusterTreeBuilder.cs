using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using GraphCore;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Layout;
using zaldaNia.Utils;
using AsyncHelper = GraphCore.TaskRunner<GraphLayout.ClusterTreeBuilder.ClusterResult>;

namespace GraphLayout
{
	/// <summary>
	/// Builds a tree of clusters for the nodes of a graph.
	/// </summary>
	/// <remarks>
	/// The size of the clusters, the time limit and the way edges and self-loops are considered can be configured.
	/// Node weights, edge weights, edge lengths, node tags and excluded nodes can be provided as additional input.
	/// </remarks>
	public partial class ClusterTreeBuilder
	{
		/// <summary>
		/// Stays null until the getter is first read, so PrepareInput receives null when no
		/// selection was ever touched.
		/// </summary>
		private ItemFilter<INode> selectedNodes;
		private ItemFilter<GraphCore.IEdge> selectedEdges;
		private ItemFilter<INode> excludedNodes;
		private DataMap<INode, object> nodeTags;
		private DataMap<INode, double> nodeWeights;
		private DataMap<GraphCore.IEdge, double> edgeWeights;
		private DataMap<GraphCore.IEdge, double> edgeLengths;
		private TimeSpan timeLimit;
		private ClusterMode2 clusterMode;
		private bool skipIsolatedNodes;
		private SelfLoopPolicy2 selfLoopPolicy;
		private bool preserveNodeOrder;

		/// <summary>
		/// Field initializers match the DefaultValue attributes; the constructor assigns the same
		/// values again through the validating setters.
		/// </summary>
		private int minClusterSize = 5;

		private int maxClusterSize = 10;

		/// <summary>
		/// Gets or sets the filter that selects the nodes to consider.
		/// </summary>
		/// <value>
		/// The nodes to consider.
		/// </value>
		[NotNull]
		public ItemFilter<INode> SelectedNodes
		{
			// Lazily creates an empty filter so callers can always configure it; the backing
			// field, not this getter, is what reaches PrepareInput.
			get { return selectedNodes ?? (selectedNodes = new ItemFilter<INode>()); }
			set { selectedNodes = value; }
		}

		/// <summary>
		/// Gets or sets the filter that selects the edges to consider.
		/// </summary>
		/// <value>
		/// The edges to consider.
		/// </value>
		[NotNull]
		public ItemFilter<GraphCore.IEdge> SelectedEdges
		{
			get { return selectedEdges ?? (selectedEdges = new ItemFilter<GraphCore.IEdge>()); }
			set { selectedEdges = value; }
		}

		/// <summary>
		/// Gets or sets the filter that marks nodes as excluded.
		/// </summary>
		/// <value>
		/// The excluded nodes.
		/// </value>
		[NotNull]
		public ItemFilter<INode> ExcludedNodes
		{
			get { return excludedNodes ?? (excludedNodes = new ItemFilter<INode>()); }
			set { excludedNodes = value; }
		}

		/// <summary>
		/// Gets or sets the mapping that specifies a tag for each node.
		/// </summary>
		/// <value>
		/// The tag of each node.
		/// </value>
		[NotNull]
		public DataMap<INode, object> NodeTags
		{
			get { return nodeTags ?? (nodeTags = new DataMap<INode, object>()); }
			set { nodeTags = value; }
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the weight of each node.
		/// </summary>
		/// <value>
		/// The weight of each node. Weights must not be negative.
		/// </value>
		[NotNull]
		public DataMap<INode, double> NodeWeights
		{
			get { return nodeWeights ?? (nodeWeights = new DataMap<INode, double>()); }
			set { nodeWeights = value; }
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the weight of each edge.
		/// </summary>
		/// <value>
		/// The weight of each edge. Weights must not be negative.
		/// </value>
		[NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeWeights
		{
			get { return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>()); }
			set { edgeWeights = value; }
		}

		/// <summary>
		/// Gets or sets the mapping that specifies the length of each edge.
		/// </summary>
		/// <value>
		/// The length of each edge.
		/// </value>
		[NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeLengths
		{
			get { return edgeLengths ?? (edgeLengths = new DataMap<GraphCore.IEdge, double>()); }
			set { edgeLengths = value; }
		}

		/// <summary>
		/// Gets or sets the minimum number of nodes in a cluster.
		/// </summary>
		/// <value>
		/// The minimum number of nodes a cluster contains. Must be at least 1.
		/// </value>
		[DefaultValue(5)]
		public int MinClusterSize
		{
			get { return minClusterSize; }
			set
			{
				// Only the lower bound is checked here; nothing in this class checks that
				// MinClusterSize stays at or below MaxClusterSize.
				if (value < 1)
				{
					throw new ArgumentException("Minimum cluster size must be greater or equal to 1.", "value");
				}
				minClusterSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of nodes in a cluster.
		/// </summary>
		/// <value>
		/// The maximum number of nodes a cluster can contain. Must be at least 2.
		/// </value>
		[DefaultValue(10)]
		public int MaxClusterSize
		{
			get { return maxClusterSize; }
			set
			{
				// Only the lower bound is checked here; a value below MinClusterSize is accepted
				// and passed on unchanged.
				if (value < 2)
				{
					throw new ArgumentException("Maximum cluster size must be greater or equal to 2.", "value");
				}
				maxClusterSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum duration, i.e. the timeout, of the algorithm.
		/// </summary>
		/// <value>
		/// The timeout duration.
		/// </value>
		/// <remarks>
		/// If the duration is specified as <see cref="TimeSpan.Zero"/> then the timeout is not applied and the algorithm is not
		/// time bound.
		/// </remarks>
		[DefaultValue(typeof (TimeSpan), "Zero")]
		public TimeSpan TimeLimit
		{
			get { return timeLimit; }
			set
			{
				// Zero is allowed and means no time bound; Calculate turns it into long.MaxValue
				// milliseconds.
				if (value < TimeSpan.Zero)
				{
					throw new ArgumentException("Duration must not be negative.", "value");
				}
				timeLimit = value;
			}
		}

		/// <summary>
		/// Specifies how the clusters are formed.
		/// </summary>
		/// <remarks>
		/// The default value is <see cref="ClusterMode2.Structural"/>.
		/// </remarks>
		/// <seealso cref="ClusterMode2"/>
		[DefaultValue(typeof (ClusterMode2), "Structural")]
		public ClusterMode2 ClusterMode
		{
			get { return clusterMode; }
			set { clusterMode = value; }
		}

		/// <summary>
		/// Specifies whether isolated nodes are skipped.
		/// </summary>
		[DefaultValue(false)]
		public bool SkipIsolatedNodes
		{
			get { return skipIsolatedNodes; }
			set { skipIsolatedNodes = value; }
		}

		/// <summary>
		/// Specifies how self-loops are handled.
		/// </summary>
		[DefaultValue(typeof (SelfLoopPolicy2), "Ignore")]
		public SelfLoopPolicy2 SelfLoopPolicy
		{
			get { return selfLoopPolicy; }
			set { selfLoopPolicy = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the order of the nodes should be preserved.
		/// </summary>
		[DefaultValue(true)]
		public bool PreserveNodeOrder
		{
			get { return preserveNodeOrder; }
			set { preserveNodeOrder = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClusterTreeBuilder"/> class.
		/// </summary>
		public ClusterTreeBuilder()
		{
			ClusterMode = ClusterMode2.Structural;
			SkipIsolatedNodes = false;
			SelfLoopPolicy = SelfLoopPolicy2.Ignore;
			MinClusterSize = 5;
			MaxClusterSize = 10;
			TimeLimit = TimeSpan.Zero;
			PreserveNodeOrder = true;
		}

		/// <summary>
		/// Builds the cluster tree for the nodes of the specified <paramref name="graph"/>.
		/// </summary>
		/// <param name="graph">The specified graph.</param>
		[NotNull]
		public ClusterResult BuildClusterTree([NotNull] GraphCore.IGraph graph)
		{
			// Input is prepared on the calling thread so that invalid weights throw before any
			// work starts.
			ClusterInput info = new ClusterInput();
			PrepareInput(graph, info);
			return Calculate(graph, info);
		}

		/// <summary>
		/// Starts a task that builds the cluster tree for the nodes of the specified <paramref name="graph"/>.
		/// </summary>
		/// <param name="graph">The specified graph.</param>
		[NotNull]
		public Task<ClusterResult> BuildClusterTreeAsync([NotNull] GraphCore.IGraph graph)
		{
			// PrepareInput runs synchronously here, so validation errors are thrown by this call
			// itself and are not stored in the returned task.
			ClusterInput info = new ClusterInput();
			PrepareInput(graph, info);
			return AsyncHelper.Run(
				() => Calculate(graph, info)
			);
		}

		/// <summary>
		/// Validates and wraps the data providers.
		/// </summary>
		/// <param name="graphe">The graph to be processed.</param>
		/// <param name="info">The input that receives the wrapped data.</param>
		private void PrepareInput(GraphCore.IGraph graphe, ClusterInput info)
		{
			// Unset filters are passed as null fields, not as the lazily created empty instances.
			info.Initialize(graphe, selectedNodes, selectedEdges);

			// The values are copied for the selected nodes and edges, so changes made to the maps
			// afterwards do not affect a computation that is already running.
			info.NodeWeightMap = MappingExtensions.CopyMapperValues<INode, double>(nodeWeights, info.Nodes);
			info.EdgeWeightMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeWeights, info.Edges);
			info.NodeTagMap = MappingExtensions.CopyMapperValues<INode, object>(nodeTags, info.Nodes);
			info.ExcludedMap = MappingExtensions.CreateSetMapper<INode>(excludedNodes, info.Nodes);
			info.EdgeLengthMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeLengths, info.Edges);

			// Weights are checked only when the map was ever created; a single negative value, for
			// example -0.5, aborts preparation with InvalidOperationException.
			if (edgeWeights != null)
			{
				foreach (GraphCore.IEdge edge in info.Edges)
				{
					if (info.EdgeWeightMap[edge] < 0)
					{
						throw new InvalidOperationException("Edge weights must be non-negative.");
					}
				}
			}

			if (nodeWeights != null)
			{
				foreach (INode node in info.Nodes)
				{
					if (info.NodeWeightMap[node] < 0)
					{
						throw new InvalidOperationException("Node weights must be non-negative.");
					}
				}
			}
		}

		/// <summary>
		/// Computes the cluster tree with the provided configuration.
		/// </summary>
		/// <param name="graph">The graph to be processed.</param>
		/// <param name="info">The prepared input.</param>
		/// <returns>The cluster tree.</returns>
		private ClusterResult Calculate(GraphCore.IGraph graph, ClusterInput info)
		{
			try {
				// Passing null instead of a collection means that no filter of that kind is
				// applied to the subgraph.
				SubgraphView dap = new SubgraphView(graph, info.filterNodes ? info.Nodes : null, info.filterEdges ? info.Edges : null);
				var algo = dap.Subgraph;

				// Grouping providers are registered before the other keys; they read the original
				// graph through the view for each subgraph node.
				RegisterGrouping(graph, dap);

				var layoutConfigurator = new AlgorithmCore.ClusterSettings();

				// A value of 1.5 seconds becomes 1500 milliseconds; any fractional milliseconds
				// are cut off by the cast to long.
				layoutConfigurator.SetMaximumDuration(TimeLimit != TimeSpan.Zero ? (long) TimeLimit.TotalMilliseconds : long.MaxValue);
				layoutConfigurator.SetMaximumClusterSize(MaxClusterSize);
				layoutConfigurator.SetMinimumClusterSize(MinClusterSize);
				layoutConfigurator.SetSkipIsolatedNodes(skipIsolatedNodes);
				layoutConfigurator.SetPreserveNodeOrder(preserveNodeOrder);

				// A mode value not listed here leaves the settings at whatever default they
				// already hold.
				switch (ClusterMode) {
				case ClusterMode2.Structural:
					layoutConfigurator.SetStructuralMode(AlgorithmCore.StructuralMode.Structural);
					break;
				case ClusterMode2.Aesthetic:
					layoutConfigurator.SetStructuralMode(AlgorithmCore.StructuralMode.Aesthetic);
					break;
				}

				switch (SelfLoopPolicy) {
				case SelfLoopPolicy2.Ignore:
					layoutConfigurator.SetSelfLoopHandling(AlgorithmCore.SelfLoopHandling.Ignore);
					break;
				case SelfLoopPolicy2.Directed:
					layoutConfigurator.SetSelfLoopHandling(AlgorithmCore.SelfLoopHandling.Directed);
					break;
				case SelfLoopPolicy2.OrientedLayering:
					layoutConfigurator.SetSelfLoopHandling(AlgorithmCore.SelfLoopHandling.OrientedLayering);
					break;
				}

				// A provider is registered only when the user actually mapped something, so an
				// empty map means the algorithm runs unweighted and does not treat every item as
				// weight zero.
				if (info.NodeWeightMap != null && nodeWeights.HasAnyMapping()) {
					algo.AddDataProvider(AlgorithmCore.ClusterSettings.NodeWeightKey, dap.AsDataProvider<INode, double>(info.NodeWeightMap));
				}

				if (info.EdgeWeightMap != null && edgeWeights.HasAnyMapping()) {
					algo.AddDataProvider(AlgorithmCore.ClusterSettings.EdgeWeightKey, dap.AsDataProvider<GraphCore.IEdge, double>(info.EdgeWeightMap));
				}

				if (info.EdgeLengthMap != null && edgeLengths.HasAnyMapping()) {
					algo.AddDataProvider(AlgorithmCore.ClusterSettings.EdgeLengthKey, dap.AsDataProvider<GraphCore.IEdge, double>(info.EdgeLengthMap));
				}

				if (info.NodeTagMap != null && nodeTags.HasAnyMapping()) {
					algo.AddDataProvider(AlgorithmCore.ClusterSettings.NodeTagKey, dap.AsDataProvider<INode, object>(info.NodeTagMap));
				}

				if (info.ExcludedMap != null && excludedNodes.HasFilters()) {
					algo.AddDataProvider(AlgorithmCore.ClusterSettings.ExcludedNodeKey, dap.AsDataProvider<INode, bool>(info.ExcludedMap));
				}

				// Every node gets its current layout center as a start location; nodes no longer
				// in the graph are skipped and have no location.
				var mapper = algo.CreateNodeMap();
				foreach (var node in info.Nodes) {
					if (graph.Contains(node)) {
						mapper.Set(dap.ToSubNode(node), GeometryExtensions.ToPointModel(GraphCore.GeometryHelper.GetCenter(node.Layout)));
					}
				}
				algo.AddDataProvider(
					AlgorithmCore.ClusterSettings.NodeLocationKey,
					mapper
				);

				// Receives a LayoutNode for each subgraph node; a null entry means the node was
				// not clustered and it stays out of the result.
				var clusterMap = algo.CreateNodeMap();

				// Run the algorithm.
				layoutConfigurator.Execute(algo, clusterMap);

				var nodeToParent = new Dictionary<AlgorithmCore.LayoutNode, ClusterNode>(); // Clusters by layout node.
				var result = new NodeDictionary<INode, ClusterNode>();
				// Creating each cluster also creates all of its ancestors, so after this loop
				// nodeToParent contains the whole tree.
				foreach (var algorithmNode in algo.GetNodes()) {
					var node = dap.ToOriginalNode(algorithmNode);
					var layoutNode = (AlgorithmCore.LayoutNode) clusterMap.Get(algorithmNode);
					var data = GetOrCreateCluster(nodeToParent, layoutNode);
					if (data == null) {
						continue;
					}

					result[node] = data;
					// If the same cluster is reached from several nodes, the last node processed
					// becomes its Representative.
					data.Representative = node;
				}

				// Assign root.
				ClusterNode root = null;
				// There must be exactly one parentless cluster. For example, two separate trees
				// throw "Multiple Roots", and an empty result throws "No Root".
				foreach (var data in nodeToParent.Values) {
					if (data.Parent != null) {
						continue;
					}

					if (root != null) {
						throw new InvalidOperationException("Multiple Roots");
					}
					root = data;
				}

				if (root == null) {
					throw new InvalidOperationException("No Root");
				}
				return new ClusterResult(new ReadOnlyMap<INode, ClusterNode>(result), root);
			} catch (Exception ex) {
				// Every failure, including the root checks above, is wrapped in
				// InvalidOperationException with the original exception kept as its inner
				// exception.
				throw new InvalidOperationException(ex.Message, ex);
			}		}

		/// <summary>
		/// Registers the grouping information of the specified graph on the algorithm graph, if the graph has groups.
		/// </summary>
		/// <param name="graph">The graph that holds the grouping information.</param>
		/// <param name="dap"> Helps to wrap the given data provider values as needed.</param>
		private static void RegisterGrouping(GraphCore.IGraph graph, SubgraphView dap) {
			// Without groups no grouping keys are registered at all, so the algorithm sees a flat
			// graph.
			if (GraphCore.GroupingHelper.GetGrouping(graph).HasGroups()) {
				var algo = dap.Subgraph;

				//Group node flags
				algo.AddDataProvider(AlgorithmCore.DataKeys.GroupNodeKey, new GraphNodeFilter(graph, dap));

				//Parent of each node
				algo.AddDataProvider(AlgorithmCore.DataKeys.ParentNodeIdKey, new NodeIdMapper(graph, dap));

				//Original nodes
				algo.AddDataProvider(AlgorithmCore.DataKeys.NodeIdKey, new NodeResolver(dap));
			}
		}

		/// <summary>
		/// Helper method to recursively find a cluster or create one.
		/// </summary>
		/// <param name="clusters">The node-cluster mapping.</param>
		/// <param name="node">The node to search for.</param>
		/// <returns>The cluster which belongs to <paramref name="node"/></returns>
		private static ClusterNode GetOrCreateCluster(Dictionary<AlgorithmCore.LayoutNode, ClusterNode> clusters, AlgorithmCore.LayoutNode node) {
			// A null node ends the recursion at the top of the tree and marks nodes that belong to
			// no cluster.
			if (node == null) {
				return null;
			}

			ClusterNode cluster;
			// Memoization means each LayoutNode maps to exactly one ClusterNode, so shared
			// ancestors are created only once and gain one child for each distinct sub-cluster.
			if (!clusters.TryGetValue(node, out cluster)) {
				cluster = new ClusterNode();
				// The parent is resolved first so it exists before this cluster is linked to it;
				// the recursion depth equals the depth of the tree.
				var p = GetOrCreateCluster(clusters, node.GetParent());
				cluster.Parent = p;
				if (p != null) {
					p.AddChild(cluster);
				}

				cluster.SetLevel(node.GetLevel());
				cluster.SetWeight(node.GetWeight());
				cluster.SetHeight(node.GetHeight());
				// The cluster is added only after its ancestors, which is fine because the
				// LayoutNode parent chain cannot lead back to this node.
				clusters.Add(node, cluster);
			}
			return cluster;
		}

		/// <summary>
		/// A helper class that tells whether a node is a group node.
		/// </summary>
		private sealed class GraphNodeFilter : AlgorithmCore.DataProvider {
			private readonly GraphCore.IGraph graph;
			private readonly SubgraphView view;

			public GraphNodeFilter(GraphCore.IGraph graph, SubgraphView view) {
				this.graph = graph;
				this.view = view;
			}
			public override object Get(object a) {
				return GetBool(a);
			}

			public override bool GetBool(object a) {
				// Any other key object answers false instead of throwing.
				AlgorithmCore.NodeRef node = a as AlgorithmCore.NodeRef;
				return node != null && graph.IsGroupNode(view.ToOriginalNode(node));
			}
		}

		/// <summary>
		/// A helper class that provides the parent of a node.
		/// </summary>
		private class NodeIdMapper : AlgorithmCore.DataProvider {
			private readonly GraphCore.IGraph graph;
			private readonly SubgraphView view;

			public NodeIdMapper(GraphCore.IGraph graph, SubgraphView view) {
				this.graph = graph;
				this.view = view;
			}

			public override object Get(object a) {
				AlgorithmCore.NodeRef node = a as AlgorithmCore.NodeRef;
				return node != null ? graph.GetParent(view.ToOriginalNode(node)) : null;
			}
		}

		/// <summary>
		/// A helper class to convert nodes of the algorithm graph to the original nodes.
		/// </summary>
		private class NodeResolver : AlgorithmCore.DataProvider {
			private readonly SubgraphView view;

			public NodeResolver(SubgraphView view) {
				this.view = view;
			}

			public override object Get(object a) {
				AlgorithmCore.NodeRef node = a as AlgorithmCore.NodeRef;
				// Objects that are not algorithm nodes are passed through unchanged.
				return node != null ? view.ToOriginalNode(node) : a;
			}
		}


		/// <summary>
		/// A helper class that provides the graph data and the specified configuration for the calculations of this algorithm.
		/// </summary>
		private sealed class ClusterInput : ElementSelection {
			public EdgeBoundMap<INode, double> NodeWeightMap;
			public EdgeBoundMap<GraphCore.IEdge, double> EdgeWeightMap;
			public EdgeBoundMap<INode, object> NodeTagMap;
			public EdgeBoundMap<INode, bool> ExcludedMap;
			public EdgeBoundMap<GraphCore.IEdge, double> EdgeLengthMap;
		}

		/// <summary>
		/// A helper class that represents the result of the <see cref="ClusterTreeBuilder"/> algorithm.
		/// </summary>
		public class ClusterResult
		{
			private ReadOnlyMap<INode, ClusterNode> nodeClusters;
			private ClusterNode root;

			internal ClusterResult(ReadOnlyMap<INode, ClusterNode> nodeClusters, ClusterNode root) {
				NodeClusters = nodeClusters;
				Root = root;
			}

			/// <summary>
			/// Gets the cluster of each node.
			/// </summary>
			[NotNull]
			public ReadOnlyMap<INode, ClusterNode> NodeClusters
			{
				get { return nodeClusters; }
				private set { nodeClusters = value; }
			}

			/// <summary>
			/// Gets the root cluster, i.e. a cluster without a parent cluster.
			/// </summary>
			[NotNull]
			public ClusterNode Root
			{
				get { return root; }
				private set { root = value; }
			}
		}

		/// <summary>
		/// A helper class that represents a cluster.
		/// </summary>
		public class ClusterNode
		{
			private IList<ClusterNode> children;

			private ClusterNode parent;
			private int level;
			private double weight;
			private double height;
			private INode representative;
			private IListEnumerable<ClusterNode> childrenView;

			internal ClusterNode() {
				// Leaves share an empty list, and the backing list is allocated only when the
				// first child is added.
				Children = GraphCore.BendList<ClusterNode>.Empty;
			}

			internal void AddChild(ClusterNode child) {
				if (children == null) {
					children = new List<ClusterNode>();
					// Children wraps the same list, so children added later show up through the
					// existing view.
					Children = new GraphCore.BendList<ClusterNode>(children);
				}
				children.Add(child);
			}

			/// <summary>
			/// Gets the parent, if any.
			/// </summary>
			[Nullable]
			public ClusterNode Parent
			{
				get { return parent; }
				internal set { parent = value; }
			}

			/// <summary>
			/// Gets the level of the cluster.
			/// </summary>
			public int GetLevel() {
				return level;
			}

			internal void SetLevel(int value) {
				level = value;
			}

			/// <summary>
			/// Gets the weight of the cluster.
			/// </summary>
			public double GetWeight() {
				return weight;
			}

			internal void SetWeight(double value) {
				weight = value;
			}

			/// <summary>
			/// Gets the height of the cluster.
			/// </summary>
			public double GetHeight() {
				return height;
			}

			internal void SetHeight(double value) {
				height = value;
			}

			/// <summary>
			/// Gets the node that is represented by this cluster.
			/// </summary>
			/// <remarks>
			/// This property can be <see langword="null"/> if no node is represented by this cluster.
			/// </remarks>
			[Nullable]
			public INode Representative
			{
				get { return representative; }
				internal set { representative = value; }
			}

			/// <summary>
			/// Gets the children, if any.
			/// </summary>
			[NotNull]
			public IListEnumerable<ClusterNode> Children
			{
				get { return childrenView; }
				private set { childrenView = value; }
			}

			/// <summary>
			/// Gets an enumerable collection of the nodes that this cluster and its descendants represent.
			/// </summary>
			[NotNull]
			public IEnumerable<INode> Nodes
			{
				get
				{
					return new NodeCollection(this);
				}
			}

			/// <summary>
			/// A helper IEnumerable implementation.
			/// </summary>
			private sealed class NodeCollection : IEnumerable<INode>
			{
				private readonly ClusterNode cluster;

				public NodeCollection(ClusterNode cluster) {
					this.cluster = cluster;
				}

				public IEnumerator<INode> GetEnumerator() {
					return new NodeIterator(cluster);
				}

				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
					return GetEnumerator();
				}
			}

			/// <summary>
			/// A helper IEnumerator implementation.
			/// </summary>
			private sealed class NodeIterator : IEnumerator<INode>
			{
				private ClusterNode root;
				private INode current;
				private List<ClusterNode> stack;

				public NodeIterator(ClusterNode root) {
					this.root = root;
				}

				public void Dispose() {
					root = null;
					stack = null;
				}

				/// <summary>
				/// Depth-first walk using an explicit stack; clusters without a representative are
				/// passed over but their subtrees are still visited.
				/// </summary>
				public bool MoveNext() {
					if (stack == null) {
						stack = new List<ClusterNode>();
						stack.Add(root);
					}
					int count;
					while ((count = stack.Count) > 0) {
						ClusterNode data = stack[count - 1];
						stack.RemoveAt(count - 1);
						// Children are pushed in order and popped from the end, so siblings are
						// visited in reverse of their stored order.
						stack.AddRange(data.Children);
						if (data.Representative != null) {
							current = data.Representative;
							return true;
						}
					}
					return false;
				}

				public void Reset() {
					// Current keeps the last node after Reset, even though a fresh walk starts on
					// the next MoveNext.
					stack = null;
				}

				public INode Current
				{
					get
					{
						// Reading before the first successful MoveNext throws; after the walk
						// ends, the last node is still returned.
						if (current == null) {
							throw new InvalidOperationException("Enumerator has no current element.");
						}
						return current;
					}
				}

				object System.Collections.IEnumerator.Current
				{
					get { return Current; }
				}
			}
		}
	}
}
