/*
 * Five graph queries share one pattern. Settings live in filter and data-map properties, and each
 * public method creates a fresh state object. Prepare then loads that state from the current
 * settings on the caller's thread, and Compute runs either directly or inside a task from
 * TaskRunner. Compute builds a SubgraphView limited to the selected nodes and edges, runs an
 * AlgorithmCore routine on its subgraph, and maps the nodes and edges it returns back to the
 * caller's graph objects. Any exception inside Compute is rethrown as InvalidOperationException
 * with the same message and the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace GraphLayout {
	/// <summary>
	/// Runs AlgorithmHost.FindGroups over the filtered subgraph, passing optional per-node values,
	/// per-edge weights and the DepthLimit setting. Each group it returns becomes an ElementSet
	/// holding the original nodes, edges and other edges.
	/// </summary>
	public class GraphEdgeFinder {
		private DataMap<zaldaNia.Graph.INode, object> nodeValues;
		private DataMap<GraphCore.IEdge, double> edgeWeights;
		private ItemFilter<zaldaNia.Graph.INode> nodeSource;
		private ItemFilter<GraphCore.IEdge> edgeSource;
		/// <summary>
		/// The default of 2 matches the DefaultValue attribute on DepthLimit. Neither this field
		/// nor the setter checks the range, so whatever value is set reaches FindGroups unchanged.
		/// </summary>
		private int depthLimit = 2;
		public GraphEdgeFinder() {
		}
		[DefaultValue(2)]
		public int DepthLimit {
			get {
				return depthLimit;
			}
			set {
				depthLimit = value;
			}
		}
		/// <summary>
		/// This property never returns null: the getter creates an empty map on first read, and the
		/// setter rejects null with ArgumentNullException.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<zaldaNia.Graph.INode, object> NodeValues {
			get {
				return nodeValues ?? (nodeValues = new DataMap<zaldaNia.Graph.INode, object>());
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				nodeValues = value;
			}
		}
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeWeights {
			get {
				return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>());
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				edgeWeights = value;
			}
		}
		/// <summary>
		/// Unlike NodeValues, this setter accepts null, and the getter then creates an empty filter
		/// on the next read. Prepare reads the field itself, so it passes null on to Initialize in
		/// that case.
		/// </summary>
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> NodeSource {
			get {
				return nodeSource ?? (nodeSource = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				nodeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeSource {
			get {
				return edgeSource ?? (edgeSource = new ItemFilter<GraphCore.IEdge>());
			}
			set {
				edgeSource = value;
			}
		}
		[GraphCore.NotNull]
		public EdgeSelectionResult FindEdges([GraphCore.NotNull] GraphCore.IGraph graph) {
			EdgeSelectionState state = new EdgeSelectionState();
			// Prepare runs before Compute, so the state holds the settings as they stand at this
			// call.
			Prepare(graph, state);
			return Compute(graph, state);
		}
		[GraphCore.NotNull]
		public Task<EdgeSelectionResult> FindEdgesAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
			EdgeSelectionState state = new EdgeSelectionState();
			Prepare(graph, state);
			// Prepare runs on the caller's thread before the task starts. Any exception it throws
			// therefore comes from this call itself rather than from the returned task. A
			// DepthLimit change made after this call does not reach this run.
			return GraphCore.TaskRunner<EdgeSelectionResult>.Run(() => Compute(graph, state));
		}
		private EdgeSelectionResult Compute(GraphCore.IGraph graph, EdgeSelectionState state) {
			try {
				// The node and edge lists go to the view only when the selection flags filtering
				// for them; otherwise null is passed in their place.
				SubgraphView view = new SubgraphView(graph, state.filterNodes ? state.Nodes : null, state.filterEdges ? state.Edges : null);
				// Node values and edge weights go to FindGroups only when Prepare produced a map
				// for them. A missing map becomes a null argument rather than an empty provider.
				IEnumerable<object> groups = (IEnumerable<object>) AlgorithmCore.AlgorithmHost.FindGroups(view.Subgraph, state.depthLimit, state.nodeMap != null ? view.AsDataProvider(state.nodeMap) : null, state.edgeMap != null ? view.AsDataProvider(state.edgeMap) : null);
				// Each group from FindGroups is cast to PathSubgraph. A group of another type
				// throws InvalidCastException, which the catch below wraps again.
				return new EdgeSelectionResult(groups.Select(group => CreateGroup((AlgorithmCore.PathSubgraph) group, view)));
			} catch (Exception ex) {
				throw new InvalidOperationException(ex.Message, ex);
			}
		}
		/// <summary>
		/// Converts one group's nodes, edges and other edges from subgraph elements back to the
		/// caller's graph elements, keeping them as three separate lists in that order.
		/// </summary>
		private ElementSet CreateGroup(AlgorithmCore.PathSubgraph group, SubgraphView view) {
			return new ElementSet(
				ListWrapper<zaldaNia.Graph.INode>.FromEnumerable(group.GetNodes().Select(node => view.ToOriginalNode(node))),
				ListWrapper<GraphCore.IEdge>.FromEnumerable(group.GetEdges().Select(edge => view.ToOriginalEdge(edge))),
				ListWrapper<GraphCore.IEdge>.FromEnumerable(group.GetOtherEdges().Select(edge => view.ToOriginalEdge(edge))));
		}
		/// <summary>
		/// Initialize runs first, and the two map copies then read state.Nodes and state.Edges, so
		/// this order must hold. depthLimit is copied as a value, so later changes to DepthLimit
		/// leave this state untouched.
		/// </summary>
		private void Prepare(GraphCore.IGraph graph, EdgeSelectionState state) {
			state.Initialize(graph, nodeSource, edgeSource);
			state.nodeMap = MappingExtensions.CopyMapperValues<zaldaNia.Graph.INode, object>(nodeValues, state.Nodes);
			state.edgeMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeWeights, state.Edges);
			state.depthLimit = depthLimit;
		}
		/// <summary>
		/// Each FindEdges call creates its own instance and captures it in the task lambda, so
		/// concurrent runs never share one.
		/// </summary>
		private sealed class EdgeSelectionState : ElementSelection {
			public GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, object> nodeMap;
			public GraphCore.EdgeBoundMap<GraphCore.IEdge, double> edgeMap;
			public int depthLimit;
			public EdgeSelectionState() {
			}
		}
		/// <summary>
		/// Holds the converted groups, with one ElementSet in Nodes for each group that FindGroups
		/// yielded.
		/// </summary>
		public sealed class EdgeSelectionResult {
			private ListWrapper<ElementSet> nodes;
			internal EdgeSelectionResult(IEnumerable<ElementSet> groups) {
				Nodes = ListWrapper<ElementSet>.FromEnumerable(groups);
			}
			[GraphCore.NotNull]
			public ListWrapper<ElementSet> Nodes {
				get {
					return nodes;
				}
				private set {
					nodes = value;
				}
			}
		}
	}
	/// <summary>
	/// Splits the filtered subgraph into node groups with ComponentSplitter. It reports each
	/// group's nodes and the selected edges whose two ends fall in that group. It also returns a
	/// node-to-group index, a node-to-group map and the edges whose ends fall in different groups.
	/// </summary>
	public sealed class ComponentFinder2 {
		private ItemFilter<zaldaNia.Graph.INode> nodeSource;
		private ItemFilter<GraphCore.IEdge> edgeSource;
		public ComponentFinder2() {
		}
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> NodeSource {
			get {
				return nodeSource ?? (nodeSource = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				nodeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeSource {
			get {
				return edgeSource ?? (edgeSource = new ItemFilter<GraphCore.IEdge>());
			}
			set {
				edgeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ComponentResult FindComponents([GraphCore.NotNull] GraphCore.IGraph graph) {
			ComponentState state = new ComponentState();
			Prepare(graph, state);
			return Compute(graph, state);
		}
		[GraphCore.NotNull]
		public Task<ComponentResult> FindComponentsAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
			ComponentState state = new ComponentState();
			Prepare(graph, state);
			return GraphCore.TaskRunner<ComponentResult>.Run(() => Compute(graph, state));
		}
		private static ComponentResult Compute(GraphCore.IGraph graph, ComponentState state) {
			try {
				SubgraphView view = new SubgraphView(graph, state.filterNodes ? state.Nodes : null, state.filterEdges ? state.Edges : null);
				AlgorithmCore.NodeGroup[] groups = AlgorithmCore.ComponentSplitter.Split(view.Subgraph);
				// Maps each original node to its group number. The default of -1 is what a node
				// reads when no group listed it.
				GraphCore.NodeDictionary<zaldaNia.Graph.INode, int> componentIndex = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, int>();
				componentIndex.SetDefaultValue(-1);
				GraphCore.NodeDictionary<zaldaNia.Graph.INode, ComponentGroup> componentMap = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, ComponentGroup>();
				List<ComponentGroup> components = new List<ComponentGroup>();
				// These lists are kept at the same positions as components, so the edge pass below
				// can append to a group's edges using its group number.
				List<IList<GraphCore.IEdge>> componentEdges = new List<IList<GraphCore.IEdge>>();
				for (int index = 0; index < groups.Length; index++) {
					AlgorithmCore.NodeGroup group = groups[index];
					List<zaldaNia.Graph.INode> nodes = new List<zaldaNia.Graph.INode>();
					List<GraphCore.IEdge> edges = new List<GraphCore.IEdge>();
					componentEdges.Add(edges);
					ComponentGroup component = new ComponentGroup(){Nodes = ListWrapper<zaldaNia.Graph.INode>.FromList(nodes), Edges = ListWrapper<GraphCore.IEdge>.FromList(edges)};
					components.Add(component);
					foreach (AlgorithmCore.NodeRef nodeRef in group) {
						zaldaNia.Graph.INode node = view.ToOriginalNode(nodeRef);
						nodes.Add(node);
						// A group's number is its position in the array returned by Split. The
						// first group is 0, the next is 1, and so on.
						componentIndex[node] = index;
						componentMap[node] = component;
					}
				}
				List<GraphCore.IEdge> crossEdges = new List<GraphCore.IEdge>();
				// Each edge of the selection is sorted by the group numbers of its two ends. Take
				// groups {a, b} as 0 and {c} as 1. Edge a–b reads 0 and 0, so it joins group 0's
				// edges. Edge b–c reads 0 and 1, so it goes to crossEdges.
				foreach (GraphCore.IEdge edge in state.Edges) {
					int sourceComponent = componentIndex[GraphCore.EdgeEndpoints.GetSourceIndex(edge)];
					if (sourceComponent == componentIndex[GraphCore.EdgeEndpoints.GetTargetIndex(edge)]) {
						componentEdges[sourceComponent].Add(edge);
					} else {
						crossEdges.Add(edge);
					}
				}
				// The two node dictionaries reach the caller through ReadOnlyMap wrappers, and the
				// lists through ListWrapper.
				return new ComponentResult(){Components = ListWrapper<ComponentGroup>.FromList(components), ComponentIndex = new ReadOnlyMap<zaldaNia.Graph.INode, int>(componentIndex), ComponentInfoMap = new ReadOnlyMap<zaldaNia.Graph.INode, ComponentGroup>(componentMap), CrossEdges = ListWrapper<GraphCore.IEdge>.FromList(crossEdges)};
			} catch (Exception ex) {
				throw new InvalidOperationException(ex.Message, ex);
			}
		}
		private void Prepare(GraphCore.IGraph graph, ComponentState state) {
			state.Initialize(graph, nodeSource, edgeSource);
		}
		private sealed class ComponentState : ElementSelection {
			public ComponentState() {
			}
		}
		/// <summary>
		/// Compute fills this object through the internal setters. All four members refer to
		/// elements of the caller's original graph.
		/// </summary>
		public sealed class ComponentResult {
			private ReadOnlyMap<zaldaNia.Graph.INode, int> componentIndex;
			private ReadOnlyMap<zaldaNia.Graph.INode, ComponentGroup> componentInfoMap;
			private ListWrapper<ComponentGroup> components;
			private ListWrapper<GraphCore.IEdge> crossEdges;
			internal ComponentResult() {
			}
			[GraphCore.NotNull]
			public ReadOnlyMap<zaldaNia.Graph.INode, int> ComponentIndex {
				get {
					return componentIndex;
				}
				internal set {
					componentIndex = value;
				}
			}
			[GraphCore.NotNull]
			public ReadOnlyMap<zaldaNia.Graph.INode, ComponentGroup> ComponentInfoMap {
				get {
					return componentInfoMap;
				}
				internal set {
					componentInfoMap = value;
				}
			}
			[GraphCore.NotNull]
			public ListWrapper<ComponentGroup> Components {
				get {
					return components;
				}
				internal set {
					components = value;
				}
			}
			[GraphCore.NotNull]
			public ListWrapper<GraphCore.IEdge> CrossEdges {
				get {
					return crossEdges;
				}
				internal set {
					crossEdges = value;
				}
			}
		}
	}
	/// <summary>
	/// Lists the edges that FillEdgeList writes for the filtered subgraph. Each edge comes back as
	/// a pair of original source and target nodes, not as an IEdge of the graph.
	/// </summary>
	public class EdgeListBuilder {
		private ItemFilter<zaldaNia.Graph.INode> nodeSource;
		private ItemFilter<GraphCore.IEdge> edgeSource;
		public EdgeListBuilder() {
		}
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> NodeSource {
			get {
				return nodeSource ?? (nodeSource = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				nodeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeSource {
			get {
				return edgeSource ?? (edgeSource = new ItemFilter<GraphCore.IEdge>());
			}
			set {
				edgeSource = value;
			}
		}
		[GraphCore.NotNull]
		public EdgeListResult BuildEdgeList([GraphCore.NotNull] GraphCore.IGraph graph) {
			EdgeListFilter filter = new EdgeListFilter();
			Prepare(graph, filter);
			return Compute(graph, filter);
		}
		[GraphCore.NotNull]
		public Task<EdgeListResult> BuildEdgeListAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
			EdgeListFilter filter = new EdgeListFilter();
			Prepare(graph, filter);
			return GraphCore.TaskRunner<EdgeListResult>.Run(() => Compute(graph, filter));
		}
		private static EdgeListResult Compute(GraphCore.IGraph graph, EdgeListFilter filter) {
			try {
				SubgraphView view = new SubgraphView(graph, filter.filterNodes ? filter.Nodes : null, filter.filterEdges ? filter.Edges : null);
				AlgorithmCore.EdgeCollection edges = new AlgorithmCore.EdgeCollection();
				AlgorithmCore.EdgeAlgorithms.FillEdgeList(view.Subgraph, edges);
				// The capacity is taken from the filled collection, because exactly one Edge is
				// added per entry.
				List<Edge> result = new List<Edge>(edges.Count);
				foreach (zaldaNia.Algorithms.Edge edge in edges) {
					// Both ends are mapped back through the view, so Source and Target are nodes
					// of the caller's graph rather than subgraph nodes.
					zaldaNia.Graph.INode source = view.ToOriginalNode(edge.GetSourceNode());
					zaldaNia.Graph.INode target = view.ToOriginalNode(edge.GetTargetNode());
					result.Add(new Edge(source, target));
				}
				return new EdgeListResult(){Edges = ListWrapper<Edge>.FromList(result)};
			} catch (Exception ex) {
				throw new InvalidOperationException(ex.Message, ex);
			}
		}
		private void Prepare(GraphCore.IGraph graph, EdgeListFilter filter) {
			filter.Initialize(graph, nodeSource, edgeSource);
		}
		private sealed class EdgeListFilter : ElementSelection {
			public EdgeListFilter() {
			}
		}
		public sealed class EdgeListResult {
			private ListWrapper<Edge> edges;
			internal EdgeListResult() {
			}
			[GraphCore.NotNull]
			public ListWrapper<Edge> Edges {
				get {
					return edges;
				}
				internal set {
					edges = value;
				}
			}
		}
		/// <summary>
		/// This is a separate type from VisibleEdgeFinder.Edge, though both hold a source and a
		/// target node. Only code in this assembly can create instances.
		/// </summary>
		public sealed class Edge {
			private zaldaNia.Graph.INode source;
			private zaldaNia.Graph.INode target;
			internal Edge([GraphCore.NotNull] zaldaNia.Graph.INode source, [GraphCore.NotNull] zaldaNia.Graph.INode target) {
				Source = source;
				Target = target;
			}
			[GraphCore.NotNull]
			public zaldaNia.Graph.INode Source {
				get {
					return source;
				}
				internal set {
					source = value;
				}
			}
			[GraphCore.NotNull]
			public zaldaNia.Graph.INode Target {
				get {
					return target;
				}
				internal set {
					target = value;
				}
			}
		}
	}
	/// <summary>
	/// Runs FindVisibleEdges on the subgraph chosen by AnchorNodes and EdgeItems. It feeds the
	/// algorithm a true/false value for each selected node, taken from the VisibleNodes filter,
	/// along with the IncludeHiddenEdges switch.
	/// </summary>
	public class VisibleEdgeFinder {
		private ItemFilter<zaldaNia.Graph.INode> visibleNodes;
		private bool includeHiddenEdges;
		private ItemFilter<zaldaNia.Graph.INode> anchorNodes;
		private ItemFilter<GraphCore.IEdge> edgeItems;
		public VisibleEdgeFinder() {
		}
		/// <summary>
		/// The lazily created default has no filters, so leaving this unset makes Prepare throw.
		/// The setter refuses null with ArgumentNullException.
		/// </summary>
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> VisibleNodes {
			get {
				return visibleNodes ?? (visibleNodes = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				visibleNodes = value;
			}
		}
		[DefaultValue(false)]
		public bool IncludeHiddenEdges {
			get {
				return includeHiddenEdges;
			}
			set {
				includeHiddenEdges = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> AnchorNodes {
			get {
				return anchorNodes ?? (anchorNodes = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				anchorNodes = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeItems {
			get {
				return edgeItems ?? (edgeItems = new ItemFilter<GraphCore.IEdge>());
			}
			set {
				edgeItems = value;
			}
		}
		[GraphCore.NotNull]
		public VisibleEdgeResult FindVisibleEdges([GraphCore.NotNull] GraphCore.IGraph graph) {
			VisibleEdgeState state = new VisibleEdgeState();
			Prepare(graph, state);
			return Compute(graph, state);
		}
		[GraphCore.NotNull]
		public Task<VisibleEdgeResult> FindVisibleEdgesAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
			VisibleEdgeState state = new VisibleEdgeState();
			Prepare(graph, state);
			// The visible-nodes check in Prepare runs here on the caller's thread, so a missing
			// filter throws from this call instead of faulting the returned task.
			return GraphCore.TaskRunner<VisibleEdgeResult>.Run(() => Compute(graph, state));
		}
		private VisibleEdgeResult Compute(GraphCore.IGraph graph, VisibleEdgeState state) {
			try {
				SubgraphView view = new SubgraphView(graph, state.filterNodes ? state.Nodes : null, state.filterEdges ? state.Edges : null);
				// The IncludeHiddenEdges value read in Prepare goes to the algorithm together with
				// the visibility map built in Prepare.
				AlgorithmCore.EdgeCollection edges = AlgorithmCore.EdgeAlgorithms.FindVisibleEdges(view.Subgraph, view.AsDataProvider(state.visibleMap), state.includeHiddenEdges);
				List<Edge> result = new List<Edge>(edges.Count);
				foreach (zaldaNia.Algorithms.Edge edge in edges) {
					zaldaNia.Graph.INode source = view.ToOriginalNode(edge.GetSourceNode());
					zaldaNia.Graph.INode target = view.ToOriginalNode(edge.GetTargetNode());
					result.Add(new Edge(source, target));
				}
				return new VisibleEdgeResult(){Edges = ListWrapper<Edge>.FromList(result)};
			} catch (Exception ex) {
				throw new InvalidOperationException(ex.Message, ex);
			}
		}
		private void Prepare(GraphCore.IGraph graph, VisibleEdgeState state) {
			state.Initialize(graph, anchorNodes, edgeItems);
			// At least one filter must be set on VisibleNodes. When this check throws, Initialize
			// has already run on the state, but no task has been started.
			if (visibleNodes == null || !visibleNodes.HasFilters()) {
				throw new InvalidOperationException("Visible nodes must be specified.");
			}
			GraphCore.NodeDictionary<zaldaNia.Graph.INode, bool> visibleMap = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, bool>();
			// Builds one entry per selected node. For a selection a, b, c where the filter accepts
			// only b, the map holds a=false, b=true and c=false. CreateFilter is called again for
			// every node.
			foreach (zaldaNia.Graph.INode node in state.Nodes) {
				visibleMap[node] = visibleNodes.CreateFilter()[node];
			}
			state.visibleMap = visibleMap;
			state.includeHiddenEdges = includeHiddenEdges;
		}
		/// <summary>
		/// Compute takes the visibility map and the hidden-edge switch from this object, not from
		/// the finder's fields.
		/// </summary>
		private sealed class VisibleEdgeState : ElementSelection {
			public GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, bool> visibleMap;
			public bool includeHiddenEdges;
			public VisibleEdgeState() {
			}
		}
		public sealed class VisibleEdgeResult {
			private ListWrapper<Edge> edges;
			internal VisibleEdgeResult() {
			}
			[GraphCore.NotNull]
			public ListWrapper<Edge> Edges {
				get {
					return edges;
				}
				internal set {
					edges = value;
				}
			}
		}
		public sealed class Edge {
			private zaldaNia.Graph.INode source;
			private zaldaNia.Graph.INode target;
			internal Edge([GraphCore.NotNull] zaldaNia.Graph.INode source, [GraphCore.NotNull] zaldaNia.Graph.INode target) {
				Source = source;
				Target = target;
			}
			[GraphCore.NotNull]
			public zaldaNia.Graph.INode Source {
				get {
					return source;
				}
				internal set {
					source = value;
				}
			}
			[GraphCore.NotNull]
			public zaldaNia.Graph.INode Target {
				get {
					return target;
				}
				internal set {
					target = value;
				}
			}
		}
	}
	/// <summary>
	/// Runs FindReachableEdges on the filtered subgraph and returns the edges it collects as the
	/// caller's own IEdge objects.
	/// </summary>
	public class ReachableEdgeFinder {
		private ItemFilter<zaldaNia.Graph.INode> nodeSource;
		private ItemFilter<GraphCore.IEdge> edgeSource;
		public ReachableEdgeFinder() {
		}
		[GraphCore.NotNull]
		public ItemFilter<zaldaNia.Graph.INode> NodeSource {
			get {
				return nodeSource ?? (nodeSource = new ItemFilter<zaldaNia.Graph.INode>());
			}
			set {
				nodeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeSource {
			get {
				return edgeSource ?? (edgeSource = new ItemFilter<GraphCore.IEdge>());
			}
			set {
				edgeSource = value;
			}
		}
		[GraphCore.NotNull]
		public ReachableEdgeResult FindReachableEdges([GraphCore.NotNull] GraphCore.IGraph graph) {
			ReachableEdgeState state = new ReachableEdgeState();
			Prepare(graph, state);
			return Compute(graph, state);
		}
		[GraphCore.NotNull]
		public Task<ReachableEdgeResult> FindReachableEdgesAsync([GraphCore.NotNull] GraphCore.IGraph graph) {
			ReachableEdgeState state = new ReachableEdgeState();
			Prepare(graph, state);
			return GraphCore.TaskRunner<ReachableEdgeResult>.Run(() => Compute(graph, state));
		}
		private static ReachableEdgeResult Compute(GraphCore.IGraph graph, ReachableEdgeState state) {
			try {
				SubgraphView view = new SubgraphView(graph, state.filterNodes ? state.Nodes : null, state.filterEdges ? state.Edges : null);
				AlgorithmCore.EdgeCollection edges = new AlgorithmCore.EdgeCollection();
				AlgorithmCore.EdgeAlgorithms.FindReachableEdges(view.Subgraph, edges);
				// ToOriginalEdges maps the whole collection back in one call. The other finders
				// instead map each edge's two nodes one by one.
				return new ReachableEdgeResult(){ReachableEdges = ListWrapper<GraphCore.IEdge>.FromListEnumerable(view.ToOriginalEdges(edges))};
			} catch (Exception ex) {
				throw new InvalidOperationException(ex.Message, ex);
			}
		}
		private void Prepare(GraphCore.IGraph graph, ReachableEdgeState state) {
			state.Initialize(graph, nodeSource, edgeSource);
		}
		private sealed class ReachableEdgeState : ElementSelection {
			public ReachableEdgeState() {
			}
		}
		/// <summary>
		/// Holds the reachable edges of one run. Compute sets them once through the internal
		/// setter.
		/// </summary>
		public sealed class ReachableEdgeResult {
			private ListWrapper<GraphCore.IEdge> reachableEdges;
			internal ReachableEdgeResult() {
			}
			[GraphCore.NotNull]
			public ListWrapper<GraphCore.IEdge> ReachableEdges {
				get {
					return reachableEdges;
				}
				internal set {
					reachableEdges = value;
				}
			}
		}
	}
}
