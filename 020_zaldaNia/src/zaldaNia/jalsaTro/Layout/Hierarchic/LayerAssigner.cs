/*
 * Places the nodes of a directed graph into numbered layers while trying to keep each layer's
 * occupancy below a preferred width. Both strategies hide group nodes, hang every source under a
 * temporary root node and seed initial layers. They then pull nodes up toward their parents, and
 * the enhanced path also pushes them down toward their children. A move stops at a layer whose
 * occupancy already reaches the width limit, unless the node has no competing siblings. Occupancy
 * counts nodes, edges passing through a layer and grouped edge bundles. Before returning, the root
 * is removed, layers shift down by one and group nodes are unhidden.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Assigns nodes to layers and optionally distributes them so that layers
	/// do not grow wider than a preferred width.
	/// </summary>
	public class LayerAssigner : ILayerCrossingCounter, IIncrementalLayerer
	{
		/// <summary>
		/// Read only by the enhanced path: when true, the initial layers come from NodeSizeLayerer
		/// instead of AssignOrder.
		/// </summary>
		internal bool SketchMode;
		/// <summary>
		/// Sets whether or not layer assignments from the input graph should be considered.
		/// </summary>
		virtual public bool StartFromSketch
		{
			set
			{
				SketchMode = value;
			}
		}

		/// <summary>
		/// Occupancy limit checked while moving nodes, exposed as PreferredLayerWidth; a layer at
		/// or above it blocks only nodes that have siblings.
		/// </summary>
		internal int LayerWidthLimit = 5;
		/// <summary>
		/// Selects the strategy in ApplyGivenLayers: true runs AssignLayersEnhanced, false runs
		/// AssignLayersIteratively.
		/// </summary>
		private bool useEnhancedDistribution = true;

		/// <summary>Specifies whether enhanced node distribution is used.</summary>
		public virtual bool UseEnhancedDistribution
		{
			get
			{
				return useEnhancedDistribution;
			}
			set
			{
				this.useEnhancedDistribution = value;
			}
		}

		/// <summary>
		/// Specifies the width that this layerer will allow for a layer when
		/// enhanced node distribution is specified by
		/// <see cref="UseEnhancedDistribution"/>
		/// .
		/// </summary>
		public virtual int PreferredLayerWidth
		{
			get
			{
				return LayerWidthLimit;
			}
			set
			{
				this.LayerWidthLimit = value;
			}
		}

		/// <summary>
		/// Writes a layer index per node into layer and returns the number of layers; reversedEdges
		/// is passed on to NodeSizeLayerer only in sketch mode.
		/// </summary>
		public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
		{
			if (useEnhancedDistribution) {
				return AssignLayersEnhanced(g, layer, reversedEdges);
			}
			return AssignLayersIteratively(g, layer, reversedEdges);
		}

		/// <summary>
		/// Delegates to a LayererAdapter wrapped around this instance.
		/// </summary>
		public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			new LayererAdapter(this).AssignLayers(graph, layers, ldp);
		}

		private int AssignLayersEnhanced(LayoutGraph graph, INodeMap layer, EdgeList reversedEdges)
		{
			int layerCount = 0;
			GraphHider hider = new GraphHider(graph);
			// The cast and Get call assume a "groupingSupport" provider is registered on the
			// graph.
			GroupLayeringManager grouping = (GroupLayeringManager)graph.GetDataProvider("groupingSupport").Get(graph);

			//group nodes take no part in the layering
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node groupNode = nc.Node;
				if (grouping.IsGroupNode(groupNode)) {
					// Hidden nodes drop out of every cursor below, so they get no layer of their
					// own until UnhideAll.
					hider.HideNode(groupNode);
				}
			}

			//connect all sources to an artificial root
			Node root = graph.CreateNode();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				// Checked after hiding, so a node whose only predecessors were group nodes also
				// counts as a source; afterwards the root is the only node without in-edges.
				if (node != root && node.InDegree == 0) {
					graph.CreateEdge(root, node);
				}
			}

			if (SketchMode) {
				NodeSizeLayerer sketchLayerer = new NodeSizeLayerer();
				// Gives the root the smallest possible y coordinate, placing it above every real
				// node by position.
				graph.SetTopLeft(root, 0d, double.MinValue);
				layerCount = sketchLayerer.ApplyGivenLayers(graph, layer, reversedEdges);
			} else {
				// Because the root is the only node without in-edges, AssignOrder numbers it 0;
				// the other nodes get distinct indices, one node per layer.
				AssignOrder(graph, layer, root);
				layerCount = graph.N + 1;
			}

			INodeMap reachableCounts = MapFactory.CreateIndexNodeMap(new int[graph.N]);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				// The number of nodes reachable forward from each node breaks ties between equal
				// layers in the pull-up order.
				reachableCounts.SetInt(node, ConnectivityAlgorithms.NodesReachableForward(graph, new NodeList(node), int.MaxValue).Count);
			}

			PullUpNodes(graph, layer, new LayerOrderComparer(layer, reachableCounts), layerCount, root);
			DistributeNodes(graph, layer, layerCount, root);

			// Removing the root empties its layer; subtracting one shifts every real node up to
			// close that layer.
			graph.RemoveNode(root);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				layer.SetInt(node, layer.GetInt(node) - 1);
			}

			// Reads and writes the same map, closing the gaps left empty by PullUpNodes and
			// DistributeNodes.
			layerCount = CompactLayers(graph, layer, layer);
			hider.UnhideAll();
			// The result is the compacted layer count.
			return layerCount;
		}

		private int AssignLayersIteratively(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
		{
			// Runs once from scratch, then repeatedly from the previous result while the count
			// shrinks; for 7 then 5 it runs again, and a second 5 ends the loop with 5.
			int layersA = AssignLayersCore(g, layer, reversedEdges, false);
			int layersB = AssignLayersCore(g, layer, reversedEdges, true);
			while (layersA > layersB) {
				layersA = layersB;
				layersB = AssignLayersCore(g, layer, reversedEdges, true);
			}
			return layersB;
		}

		/// <summary>
		/// Same frame as the enhanced path, but seeds layers from a topological order or from the
		/// given layers and only pulls nodes up; nothing is moved down and no compaction follows.
		/// </summary>
		public virtual int AssignLayersCore(LayoutGraph graph, INodeMap layerMap, EdgeList reversedEdges, bool useGivenLayers)
		{
			int layerCount = 0;
			GraphHider hider = new GraphHider(graph);
			GroupLayeringManager grouping = (GroupLayeringManager)graph.GetDataProvider("groupingSupport").Get(graph);

			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node groupNode = nc.Node;
				if (grouping.IsGroupNode(groupNode)) {
					hider.HideNode(groupNode);
				}
			}

			Node root = graph.CreateNode();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (node != root && node.InDegree == 0) {
					graph.CreateEdge(root, node);
				}
			}

			//order outgoing edges by the size of the subtrees of a spanning tree
			HideNonSpanningEdges(graph, hider);
			// Sizes are computed while only tree edges are visible and are reused later as the
			// tie-breaker in GroupLayerOrderComparer.
			INodeMap subtreeSizes = MapFactory.CreateIndexNodeMap(new int[graph.N]);
			ComputeSubtreeSizes(graph, subtreeSizes);
			graph.SortEdges(null, SortHelper.CreateTargetIntComparer(subtreeSizes));
			hider.UnhideEdges();

			if (useGivenLayers) {
				// The root gets -1 and every node is then incremented, so the root lands on 0 and
				// a node given layer 3 moves to 4; layerCount becomes the largest value plus one.
				layerMap.SetInt(root, -1);
				layerCount = 0;
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
					layerMap.SetInt(nc.Node, layerMap.GetInt(nc.Node) + 1);
					layerCount = Math.Max(layerCount, layerMap.GetInt(nc.Node));
				}
				layerCount++;
			} else {
				// Each node gets its own consecutive layer following the reversed order returned
				// by TopologicalSort.ComputeOrder.
				NodeList order = TopologicalSort.ComputeOrder(graph);
				order.Reverse();
				for (INodeCursor nc = order.Nodes(); nc.Ok; nc.Next()) {
					layerMap.SetInt(nc.Node, layerCount++);
				}
			}

			PullUpNodes(graph, layerMap, new GroupLayerOrderComparer(layerMap, subtreeSizes), layerCount, root);

			graph.RemoveNode(root);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				layerMap.SetInt(node, layerMap.GetInt(node) - 1);
			}

			hider.UnhideAll();
			// Recomputed after UnhideAll, so the maximum runs over every node, group nodes
			// included.
			layerCount = 0;
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				layerCount = Math.Max(layerCount, layerMap.GetInt(nc.Node));
			}
			return layerCount + 1;
		}

		/// <summary>
		/// Moves each node towards its parents as long as the layers it passes are not full.
		/// </summary>
		private void PullUpNodes(Graph graph, INodeMap layer, IComparer order, int layerCount, Node root)
		{
			// Nodes are sorted by the given comparer and then taken off the list one at a time.
			NodeList nodes = new NodeList(graph.GetNodeArray());
			nodes.Sort(order);
			IDataAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
			IDataAccessor targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
			while (!nodes.Empty) {
				Node node = nodes.PopNode();
				int nodeLayer = layer.GetInt(node);
				// Recomputed for every node so each move sees the earlier moves, at the cost of a
				// full pass over nodes and edges per node.
				int[] occupancy = CountLayerOccupancy(graph, layer, layerCount, root, sourceGroupIds, targetGroupIds);
				int maxWidth = PreferredLayerWidth;
				// Stays -1 for a node without in-edges, letting it climb up to layer 0.
				int parentLayer = -1;
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
					parentLayer = Math.Max(layer.GetInt(edge.Source), parentLayer);
				}
				// With parents in layers 1 and 3 and the node in 7, it tries 6, 5 and 4; at the
				// first blocked layer it stops and keeps the last layer accepted.
				for (int i = nodeLayer - 1; i > parentLayer; i--) {
					if (occupancy[i] >= maxWidth && HasSiblingsAtOrBelow(node, layer, root)) {
						break;
					}
					layer.SetInt(node, i);
				}
			}
		}

		/// <summary>
		/// Moves each node towards its children as long as the layers it passes are not full.
		/// </summary>
		private void DistributeNodes(Graph graph, INodeMap layer, int layerCount, Node root)
		{
			// Orders nodes by layer, highest first.
			IComparer order = new DescendingLayerComparer(layer);
			NodeList nodes = new NodeList(graph.GetNodeArray());
			nodes.Sort(order);
			IDataAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
			IDataAccessor targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
			while (!nodes.Empty) {
				Node node = nodes.PopNode();
				int nodeLayer = layer.GetInt(node);
				int[] occupancy = CountLayerOccupancy(graph, layer, layerCount, root, sourceGroupIds, targetGroupIds);
				int maxWidth = PreferredLayerWidth;
				int childLayer = int.MaxValue;
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					childLayer = Math.Min(layer.GetInt(edge.Target), childLayer);
				}
				// Nodes without children have no lower bound and stay where they are.
				if (childLayer == int.MaxValue) {
					continue;
				}
				// With the node in 2 and its nearest child in 6, it tries 3, 4 and 5, stopping
				// before the first blocked layer.
				for (int i = nodeLayer + 1; i < childLayer; i++) {
					if (occupancy[i] >= maxWidth && HasSiblingsAtOrAbove(node, layer, root)) {
						break;
					}
					layer.SetInt(node, i);
				}
			}
		}

		/// <summary>
		/// Counts for each layer the nodes in it, the edges crossing it and the groups spanning it.
		/// </summary>
		private int[] CountLayerOccupancy(Graph graph, INodeMap layer, int layerCount, Node root,
		                                  IDataAccessor sourceGroupIds, IDataAccessor targetGroupIds)
		{
			// Indexed by layer, so every layer value must lie in 0 to layerCount - 1; the root
			// counts in its own layer.
			int[] occupancy = new int[layerCount];
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				occupancy[layer.GetInt(nc.Node)]++;
			}
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				// Edges from the temporary root take no space.
				if (edge.Source == root) {
					continue;
				}
				if (sourceGroupIds != null && targetGroupIds != null) {
					object sourceGroup = sourceGroupIds.Get(edge);
					object targetGroup = targetGroupIds.Get(edge);
					// Edges whose source and target group ids are equal and not null are skipped.
					// Grouped edges are counted once per group through CollectGroupSpans instead.
					if (sourceGroup != null && sourceGroup.Equals(targetGroup)) {
						continue;
					}
				}
				// An edge between layers 2 and 5 adds one to layers 3 and 4; edges between
				// adjacent layers add nothing because from exceeds to.
				int from = Math.Min(layer.GetInt(edge.Source), layer.GetInt(edge.Target)) + 1;
				int to = Math.Max(layer.GetInt(edge.Source), layer.GetInt(edge.Target)) - 1;
				for (int i = from; i <= to; i++) {
					occupancy[i]++;
				}
			}
			HashMapping groupSpans = new HashMapping();
			CollectGroupSpans(graph, layer, groupSpans);
			IEnumerator spans = groupSpans.Values().GetEnumerator();
			while (spans.MoveNext()) {
				int[] span = (int[])spans.Current;
				// A group whose edges only join adjacent layers has an empty span, such as 4 to 3,
				// and adds nothing.
				for (int i = span[0]; i <= span[1]; i++) {
					occupancy[i]++;
				}
			}
			return occupancy;
		}

		private bool HasSiblingsAtOrBelow(Node node, INodeMap layer, Node root)
		{
			// Nodes with no parent or several parents report false, so full layers never stop
			// them.
			if (node.InDegree != 1) {
				return false;
			}
			Node parent = node.FirstInEdge.Source;
			// Every child of the temporary root reports true.
			if (parent == root) {
				return true;
			}
			int nodeLayer = layer.GetInt(node);
			int count = 0;
			for (Edge edge = parent.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
				// The node itself always counts, so a count above one means another child of the
				// parent sits in the node's layer or lower; a parent with children in layers 4 and
				// 6 gives true for the node in 4 and false for the one in 6.
				if (layer.GetInt(edge.Target) >= nodeLayer) {
					count++;
				}
			}
			return count > 1;
		}

		private bool HasSiblingsAtOrAbove(Node node, INodeMap layer, Node root)
		{
			// Mirror of HasSiblingsAtOrBelow: only nodes with exactly one child can report true,
			// by counting that child's parents in the node's layer or higher.
			if (node.OutDegree != 1) {
				return false;
			}
			Node child = node.FirstOutEdge.Target;
			if (child == root) {
				return true;
			}
			int nodeLayer = layer.GetInt(node);
			int count = 0;
			for (Edge edge = child.FirstInEdge; edge != null; edge = edge.NextInEdge) {
				if (layer.GetInt(edge.Source) <= nodeLayer) {
					count++;
				}
			}
			return count > 1;
		}

		/// <summary>
		/// Hides all edges that do not belong to a spanning tree, preferring edges of large groups.
		/// </summary>
		private void HideNonSpanningEdges(LayoutGraph graph, GraphHider hider)
		{
			// Group ids are looked up per node, through the source-group provider.
			IDataAccessor groupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
			// The added edges join all components so the spanning tree covers the whole graph;
			// they are deleted again once the tree is known.
			EdgeList connectingEdges = ConnectivityAlgorithms.ConnectComponents(graph);
			DataMap groupSizes = new HashMapping();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (groupIds == null) {
					continue;
				}
				object groupId = groupIds.Get(node);
				if (groupId == null) {
					continue;
				}
				int? size = (int?)groupSizes.Get(groupId);
				if (!size.HasValue) {
					groupSizes.Put(groupId, 1);
				} else {
					groupSizes.Put(groupId, size.Value + 1);
				}
			}

			// An out-edge of a node in a group of four nodes weighs 0.25, so larger groups get
			// lighter edges that SpanningTrees.Minimum prefers; edges of ungrouped nodes get no
			// entry.
			IEdgeMap weights = MapFactory.CreateHashedEdgeMap();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (groupIds == null) {
					continue;
				}
				object groupId = groupIds.Get(node);
				if (groupId == null) {
					continue;
				}
				int? groupSize = (int?)groupSizes.Get(groupId);
				for (IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
					Edge edge = ec.Edge;
					if (!groupSize.HasValue) {
						weights.SetDouble(edge, 1d);
					} else {
						weights.SetDouble(edge, 1d / groupSize.Value);
					}
				}
			}

			EdgeList treeEdges = SpanningTrees.Minimum(graph, weights);
			while (!connectingEdges.Empty) {
				graph.RemoveEdge(connectingEdges.PopEdge());
			}
			for (IEdgeCursor ec = treeEdges.Edges(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				// Tree edges that were among the deleted connecting edges no longer belong to a
				// graph and are dropped from the list.
				if (edge.Graph == null) {
					treeEdges.RemoveAt(ec);
				}
			}

			// Every remaining edge outside the tree is hidden, leaving only tree edges visible to
			// ComputeSubtreeSizes.
			EdgeList otherEdges = new EdgeList(graph.GetEdgeCursor());
			otherEdges.RemoveAll(treeEdges);
			hider.HideEdges(otherEdges);
		}

		/// <summary>
		/// Collects for each group the range of layers crossed by its inner edges.
		/// </summary>
		private void CollectGroupSpans(Graph graph, IDataAccessor layer, DataMap spans)
		{
			IDataAccessor sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
			IDataAccessor targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				if (sourceGroupIds == null || targetGroupIds == null) {
					continue;
				}
				// Only edges whose source and target group ids are equal and not null belong to a
				// group bundle.
				if (targetGroupIds.Get(edge) == null || !targetGroupIds.Get(edge).Equals(sourceGroupIds.Get(edge))) {
					continue;
				}
				object groupId = targetGroupIds.Get(edge);
				int[] info = (int[])spans.Get(groupId);
				if (info == null) {
					info = new int[2];
					// Sentinels replaced by the first edge of each group.
					info[0] = Int32.MaxValue;
					info[1] = Int32.MinValue;
					spans.Put(groupId, info);
				}
				// Stores the layers strictly between endpoints: group edges 1 to 4 and 2 to 3 give
				// a span from 2 to 3.
				info[0] = Math.Min(info[0], layer.GetInt(edge.Source) + 1);
				info[0] = Math.Min(info[0], layer.GetInt(edge.Target) + 1);
				info[1] = Math.Max(info[1], layer.GetInt(edge.Source) - 1);
				info[1] = Math.Max(info[1], layer.GetInt(edge.Target) - 1);
			}
		}

		private static void ComputeSubtreeSizes(Graph g, INodeMap sizes)
		{
			Node root = TreeAlgorithms.GetRoot(g);
			// Relies on the visible out-edges forming a tree rooted at the node
			// TreeAlgorithms.GetRoot returns.
			ComputeSubtreeSize(root, sizes);
		}

		private static int ComputeSubtreeSize(Node n, INodeMap sizes)
		{
			// Counts the node itself plus every descendant: a leaf gets 1 and a node with two leaf
			// children gets 3.
			int count = 1;
			Edge e = n.FirstOutEdge;
			while (e != null) {
				Node target = e.Target;
				count += ComputeSubtreeSize(target, sizes);
				e = e.NextOutEdge;
			}
			sizes.SetInt(n, count);
			return count;
		}

		/// <summary>
		/// Counts the nodes newly reached forward from the candidate and its group siblings. It
		/// adds one for each reached or processed node, plus ancestors found walking backwards from
		/// them that are neither processed nor reached. Each ancestor is counted once because
		/// blocked grows with visited.
		/// </summary>
		internal virtual int CountConnectedComponents(Graph graph, Node n, bool[] processed)
		{
			int count = 0;
			bool[] reached = new bool[graph.N];
			NodeList siblings = CollectGroupSiblings(graph, n, processed);
			for (INodeCursor nc = siblings.Nodes(); nc.Ok; nc.Next()) {
				count += MarkReachable(nc.Node, reached);
			}
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (processed[node.Index]) {
					reached[node.Index] = true;
				}
			}
			bool[] blocked = new bool[graph.N];
			for (int i = 0; i < reached.Length; i++) {
				blocked[i] = processed[i] || reached[i];
			}
			bool[] visited = new bool[graph.N];
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (reached[node.Index]) {
					count += MarkReachableBackward(node, blocked, visited);
					for (int i = 0; i < visited.Length; i++) {
						blocked[i] = blocked[i] || visited[i];
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the node together with its unprocessed siblings that belong to the same group.
		/// </summary>
		private NodeList CollectGroupSiblings(Graph graph, Node node, bool[] processed)
		{
			NodeList result = new NodeList(node);
			IDataAccessor groupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
			// If the in-edge's group id is null, siblings whose edges also carry null are added.
			if (groupIds != null && node.InDegree == 1) {
				Edge inEdge = node.FirstInEdge;
				object groupId = groupIds.Get(inEdge);
				Node parent = inEdge.Source;
				for (Edge edge = parent.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					if (edge == inEdge || groupIds.Get(edge) != groupId || processed[edge.Target.Index]) {
						continue;
					}
					result.Add(edge.Target);
				}
			}
			return result;
		}

		private int MarkReachable(Node node, bool[] marked)
		{
			int count = 0;
			// Counts only nodes not marked before, so shared descendants are counted once.
			if (!marked[node.Index]) {
				count++;
				marked[node.Index] = true;
			}
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
				Node target = edge.Target;
				if (!marked[target.Index]) {
					count += MarkReachable(target, marked);
				}
			}
			return count;
		}

		private int MarkReachableBackward(Node node, bool[] excluded, bool[] marked)
		{
			int count = 0;
			if (!marked[node.Index]) {
				count++;
				marked[node.Index] = true;
			}
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge) {
				Node source = edge.Source;
				// Processed or reached nodes stop the backward walk.
				if (excluded[source.Index] || marked[source.Index]) {
					continue;
				}
				count += MarkReachableBackward(source, excluded, marked);
			}
			return count;
		}

		/// <summary>
		/// Numbers the nodes in a topological order that prefers candidates opening few new components.
		/// </summary>
		private void AssignOrder(Graph graph, INodeMap order, Node root)
		{
			int[] inDegrees = new int[graph.NodeCount];
			NodeList candidates = new NodeList();
			bool[] processed = new bool[graph.N];
			int nextIndex = 0;
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				int inDegree;
				// Remaining in-degrees drive a topological order: a node becomes a candidate once
				// all its predecessors are numbered.
				inDegrees[node.Index] = inDegree = node.InDegree;
				if (inDegree == 0) {
					candidates.Add(node);
				}
			}
			while (!candidates.Empty) {
				LinkedNode bestCell = null;
				int bestValue = int.MaxValue;
				for (LinkedNode cell = candidates.FirstCell; cell != null; cell = cell.Previous()) {
					Node candidate = (Node)cell.Info;
					// Lower scores win; a candidate that HasCrossDependency reports loses graph.N
					// points, which beats any candidate without one.
					int value = CountConnectedComponents(graph, candidate, processed);
					if (HasCrossDependency(graph, candidate, processed, root)) {
						value -= graph.N;
					}
					// Strict comparison keeps the earlier candidate on ties.
					if (value < bestValue) {
						bestValue = value;
						bestCell = cell;
					}
				}
				Node best = (Node)bestCell.Info;
				candidates.RemoveCell(bestCell);
				for (Edge edge = best.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					if (--inDegrees[edge.Target.Index] == 0) {
						candidates.Add(edge.Target);
					}
				}
				processed[best.Index] = true;
				// Indices run consecutively from 0 in the order nodes are chosen.
				order.SetInt(best, nextIndex++);
			}
		}

		private bool HasCrossDependency(Graph graph, Node node, bool[] processed, Node root)
		{
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				// Looks only at edges from a processed, non-root node to an unprocessed one.
				if (edge.Source == root || !processed[edge.Source.Index] || processed[edge.Target.Index]) {
					continue;
				}
				bool[] reached = new bool[graph.N];
				// True when the candidate is the target or one of its unprocessed ancestors,
				// meaning the candidate is needed to finish a node already partly fed.
				MarkReachableBackward(edge.Target, processed, reached);
				if (reached[node.Index]) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes empty layers and returns the number of remaining layers.
		/// </summary>
		private int CompactLayers(Graph graph, IDataAccessor layer, IDataWriter result)
		{
			if (graph.Empty) {
				return 0;
			}
			Node[] nodes = graph.GetNodeArray();
			// Sorting by layer lets a single pass find gaps; each node's value is read just before
			// it is overwritten, so layer and result can be the same map.
			SortHelper.Sort(nodes, SortHelper.CreateIntComparer(layer));
			int first = layer.GetInt(nodes[0]);
			int previous = first;
			// Layers 2, 2, 5, 6 give a shift of 2, then 4 at the gap; the results are 0, 0, 1, 2
			// and the return value is 3.
			int shift = first;
			for (int i = 0; i < nodes.Length; i++) {
				int current = layer.GetInt(nodes[i]);
				if (current - previous > 1) {
					shift += current - previous - 1;
				}
				result.SetInt(nodes[i], current - shift);
				previous = current;
			}
			return previous - shift + 1;
		}

		/// <summary>
		/// Orders by layer ascending, then by the secondary value ascending.
		/// </summary>
		private sealed class LayerOrderComparer : IComparer
		{
			private readonly INodeMap layer;
			private readonly INodeMap secondary;

			public LayerOrderComparer(INodeMap layer, INodeMap secondary)
			{
				this.layer = layer;
				this.secondary = secondary;
			}

			public int Compare(object o1, object o2)
			{
				int result = SortHelper.Compare(layer.GetInt(o1), layer.GetInt(o2));
				if (result == 0) {
					result = SortHelper.Compare(secondary.GetInt(o1), secondary.GetInt(o2));
				}
				return result;
			}
		}

		/// <summary>
		/// Orders by layer descending.
		/// </summary>
		private sealed class DescendingLayerComparer : IComparer
		{
			private readonly INodeMap layer;

			public DescendingLayerComparer(INodeMap layer)
			{
				this.layer = layer;
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(layer.GetInt(o2), layer.GetInt(o1));
			}
		}

		/// <summary>
		/// Orders like LayerOrderComparer; here the secondary values are subtree sizes.
		/// </summary>
		private sealed class GroupLayerOrderComparer : IComparer
		{
			private readonly INodeMap layer;
			private readonly INodeMap secondary;

			public GroupLayerOrderComparer(INodeMap layer, INodeMap secondary)
			{
				this.layer = layer;
				this.secondary = secondary;
			}

			public int Compare(object o1, object o2)
			{
				int result = SortHelper.Compare(layer.GetInt(o1), layer.GetInt(o2));
				if (result == 0) {
					result = SortHelper.Compare(secondary.GetInt(o1), secondary.GetInt(o2));
				}
				return result;
			}
		}
	}
}
