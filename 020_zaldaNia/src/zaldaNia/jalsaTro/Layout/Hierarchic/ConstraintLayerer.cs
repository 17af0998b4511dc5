/*
 * Assigns hierarchic layers to the nodes of a layout graph while honoring placement constraints
 * that the nested factory stores per node ID in a memento. ApplyGivenLayers reads that memento and
 * builds a separate constraint graph. In it, nodes that must share a layer (same-layer, top and
 * bottom constraints) are merged into one node, and above or below constraints become edges with
 * minimum lengths and weights. The core layerer then layers this constraint graph to get initial
 * layers. Original edges are added back through helper nodes that favor keeping each edge's ends
 * in that initial order, and network simplex ranking per component yields ranks that are copied to
 * the original nodes. Without any constraint list and without an edge weight provider, the core
 * layerer simply runs once per connected component.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	using System;
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

	/// <summary> A <code>Layerer</code> that integrates hard placement constraints.
	/// <p>
	/// This layerer integrates a <code>CoreLayerer</code> instance and expands its functionality by
	/// allowing specific constraints on nodes.
	/// These constraints restrict the placement of a node in relation to the placement of
	/// other nodes and include constraints like "is in same layer as" or "is above",
	/// as well as desired distances like "x is below y at least two layers".
	/// </p>
	/// </summary>
	public class ConstraintLayerer : ILayerCrossingCounter, IIncrementalLayerer
	{
		/// <summary>
		/// Constraint node standing for all nodes with an at-top constraint; the first such node
		/// becomes it and later ones are merged into it, and null means no at-top constraint
		/// exists.
		/// </summary>
		private Node topNode;
		/// <summary>
		/// Constraint node standing for all nodes with an at-bottom constraint, built the same way
		/// as topNode.
		/// </summary>
		private Node bottomNode;
		/// <summary>
		/// Helper nodes added by CreateHelperNode, one per layout edge whose ends map to different
		/// constraint nodes not yet joined by a direct edge.
		/// </summary>
		private NodeList helperNodes;
		/// <summary>
		/// Maps a node ID, or the node itself when no ID provider exists, to a DoublyLinkedList of
		/// PlacementConstraint objects; null when the graph carries no memento.
		/// </summary>
		private IDataAccessor constraintsMemento;
		/// <summary>
		/// Resolves a constraint's ReferenceId back to a layout-graph node; an unknown ID yields
		/// null, and Below, Above and SameLayer constraints that refer to it are then skipped.
		/// </summary>
		private zaldaNia.jalsaTro.Util.HashMapping idToNode;
		private LayoutGraph constraintGraph;
		/// <summary>
		/// Weight and minimum length per constraint-graph edge, as used by network simplex ranking:
		/// an edge with minimum length m keeps its target at least m ranks below its source, and
		/// each rank of length costs its weight.
		/// </summary>
		private IEdgeMap edgeWeights;
		private IEdgeMap minLengths;
		/// <summary>
		/// Maps each constraint node to the NodeList of layout-graph nodes it represents; helper
		/// nodes have no entry.
		/// </summary>
		private INodeMap groupedNodes;
		/// <summary>
		/// Layers that the core layerer assigns to the constraint nodes; they decide which end of
		/// each layout edge the helper nodes put on top.
		/// </summary>
		private INodeMap initialLayers;
		/// <summary>
		/// Maps each layout-graph node to its constraint node; merging repoints the moved nodes to
		/// the surviving constraint node.
		/// </summary>
		private INodeMap constraintNodeMap;
		/// <summary>
		/// Optional int weight per layout-graph edge read under EdgeWeightsDpKey; when it is
		/// missing every edge counts 1.
		/// </summary>
		private IDataAccessor edgeWeightProvider;
		/// <summary>
		/// Weight that helper edges use to dominate: one per above or below constraint, plus the
		/// layout graph's edge count plus 10, e.g. 3 constraints and 20 edges give 33.
		/// </summary>
		private int strongWeight;
		/// <summary>
		/// Layout edges whose constraint nodes were in different components of the constraint graph
		/// before the original edges were added.
		/// </summary>
		private EdgeList crossComponentEdges;
		private EdgeList sameComponentEdges;

		/// <summary>
		/// Sets or gets the core layerer that will be used by this <code>ConstraintLayerer</code>.
		/// </summary>
		/// <value>
		/// The <code>CoreLayerer</code> object to use.
		/// </value>
		public virtual ILayerCrossingCounter CoreLayerer
		{
			get { return coreLayerer; }
			set { coreLayerer = value; }
		}
		private ILayerCrossingCounter coreLayerer;

		/// <summary>
		/// The data provider key used to store layer constraints information in the graph.
		/// </summary>
		public static readonly System.Object LayerConstraintsMementoDpKey =
			"y.layout.hierarchic.ConstraintLayerer.ConstraintFactory.LAYER_CONSTRAINTS_MEMENTO_DPKEY";

		/// <summary>
		/// When a provider is registered under this key, ApplyGivenLayers takes the constraint path
		/// even if no node has constraints.
		/// </summary>
		public static readonly string EdgeWeightsDpKey = "y.layout.hierarchic.ConstraintLayerer.EDGE_WEIGHTS_DPKEY";

		/// <summary>
		/// Creates a new instance of <code>ConstraintLayerer</code> that integrates the specified
		/// <code>CoreLayerer</code>.
		/// </summary>
		/// <param name="coreLayerer">Provides basic layerer functionality.
		/// This implementation integrates its results with additional constraints.</param>
		/// <seealso cref="CoreLayerer"/>
		public ConstraintLayerer(ILayerCrossingCounter coreLayerer)
		{
			this.coreLayerer = new TopologicalLayerer();
			this.coreLayerer = coreLayerer;
		}

		/// <summary>
		/// Creates a new instance of <code>ConstraintLayerer</code> that uses an internal instance of
		/// <code>TopologicalLayerer</code> as core layerer.
		/// </summary>
		public ConstraintLayerer() : this(new TopologicalLayerer())
		{
			((TopologicalLayerer)coreLayerer).RankingPolicy = RerankingMode.TightTree;
		}

		/// <summary>
		/// Reset by BuildConstraintGraph and cleared as soon as one node has a constraint list in
		/// the memento, even an empty list or one whose entries are all skipped.
		/// </summary>
		private bool hasNoConstraints = true;

		/// <summary>
		/// Specifies whether nodes that are connected by an edge may be placed in the same layer.
		/// By default, such nodes are placed in different layers, which produces a drawing that is
		/// close to what one would expect when placing the nodes by hand.
		/// </summary>
		public virtual bool AllowSameLayerEdges
		{
			get { return allowSameLayerEdges; }
			set { allowSameLayerEdges = value; }
		}

		/// <summary>
		/// When false, ApplyGivenLayers runs SeparateConnectedNodes and a second ranking.
		/// </summary>
		private bool allowSameLayerEdges;

		public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
		{
			constraintGraph = new DefaultLayoutGraph();
			// The provider is asked with the same key it is registered under; the factory
			// registers a constant provider, so it yields the memento whatever key is passed.
			IDataAccessor mementoProvider = g.GetDataProvider(LayerConstraintsMementoDpKey);
			if (mementoProvider != null)
			{
				constraintsMemento = (IDataAccessor)mementoProvider.Get(LayerConstraintsMementoDpKey);
			}
			else
			{
				constraintsMemento = null;
			}
			// Without an ID provider each node is its own ID, matching how BuildConstraintGraph
			// looks nodes up in the memento.
			IDataAccessor nodeIds = g.GetDataProvider(LayouterKeys.NodeIdDpKey);
			idToNode = new zaldaNia.jalsaTro.Util.HashMapping();
			edgeWeightProvider = g.GetDataProvider(EdgeWeightsDpKey);
			constraintNodeMap = g.CreateNodeMap();
			groupedNodes = constraintGraph.CreateNodeMap();
			// Reset because BuildConstraintGraph and CreateComponentConnectors add to it on each
			// call.
			strongWeight = 0;
			if (nodeIds != null)
			{
				INodeCursor nodeCursor = g.CreateNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					object id = nodeIds.Get(node);
					idToNode.Put(id, node);
					nodeCursor.Next();
				}
			}
			else
			{
				INodeCursor nodeCursor = g.CreateNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					idToNode.Put(node, node);
					nodeCursor.Next();
				}
			}

			BuildConstraintGraph(g);
			// Fast path: no constraint list and no edge weights, so the core layerer alone layers
			// each component.
			if (hasNoConstraints && edgeWeightProvider == null)
			{
				// The node map is released here because the fast path returns before the disposal
				// at the end.
				g.DisposeNodeMap(constraintNodeMap);
				return AssignLayersPerComponent(g, layer, reversedEdges);
			}

			// Each step needs the previous one: the check runs on the merged constraint graph,
			// initial layers need the merged nodes, helper nodes need initial layers, and ranking
			// needs the helper edges.
			CheckNoCircularConstraints();
			AssignInitialLayers(g);
			CreateComponentConnectors(g);
			int layerCount = RankConstraintGraph(g, layer);
			// The first ranking can leave both ends of an edge in one layer, since helpers for
			// ends with equal initial layers allow length 0; the second ranking works on the
			// direct edges SeparateConnectedNodes puts in place of the helpers.
			if (!allowSameLayerEdges)
			{
				SeparateConnectedNodes(g, layer);
				layerCount = RankConstraintGraph(g, layer);
			}
			// Reversed edges are taken from the final layer map, not from the core layerer's run
			// on the constraint graph.
			CollectReversedEdges(g, layer, reversedEdges);
			g.DisposeNodeMap(constraintNodeMap);
			idToNode.Clear();
			return layerCount;
		}

		//create additional edges to force the minimum distance between the nodes
		private void SeparateConnectedNodes(LayoutGraph graph, INodeMap layer)
		{
			// Pairs that ended in one layer are collected and handled after all others, once a
			// topological order of the constraint graph is known.
			NodeList sameLayerHelpers = new NodeList();
			int createdEdges = 0;
			zaldaNia.jalsaTro.Util.HashMapping firstTargets = new zaldaNia.jalsaTro.Util.HashMapping();
			zaldaNia.jalsaTro.Util.HashMapping secondTargets = new zaldaNia.jalsaTro.Util.HashMapping();
			// Both successors of each helper are stored before the helpers are removed, since
			// removing a node also removes its edges.
			INodeCursor helperCursor = helperNodes.Nodes();
			while (helperCursor.Ok)
			{
				Node helper = helperCursor.Node;
				INodeCursor successors = helper.CreateSuccessorCursor();
				Node first = successors.Node;
				successors.Next();
				Node second = successors.Node;
				firstTargets.Put(helper, first);
				secondTargets.Put(helper, second);
				helperCursor.Next();
			}

			helperCursor = helperNodes.Nodes();
			while (helperCursor.Ok)
			{
				constraintGraph.RemoveNode(helperCursor.Node);
				helperCursor.Next();
			}

			helperCursor = helperNodes.Nodes();
			while (helperCursor.Ok)
			{
				Node helper = helperCursor.Node;
				Node first = (Node)firstTargets.Get(helper);
				Node second = (Node)secondTargets.Get(helper);
				// A constraint node's layer is read from the first layout node it represents; all
				// nodes it represents received the same rank.
				int firstLayer = layer.GetInt(((NodeList)groupedNodes.Get(first)).FirstNode());
				int secondLayer = layer.GetInt(((NodeList)groupedNodes.Get(second)).FirstNode());
				if (first != second)
				{
					if (firstLayer == secondLayer)
					{
						sameLayerHelpers.Add(helper);
					}
					else if (firstLayer < secondLayer)
					{
						// The distance reached in the first ranking becomes a hard minimum: first
						// in layer 2 and second in layer 5 give an edge of minimum length 3 and
						// weight 1; an existing edge in that direction is left as is.
						if (first.FindEdgeTo(second) == null)
						{
							//preserve minDistance between constraint nodes
							Edge edge = constraintGraph.CreateEdge(first, second);
							minLengths.SetInt(edge, secondLayer - firstLayer);
							edgeWeights.SetInt(edge, 1);
							createdEdges++;
						}
					}
					else if (first.FindEdgeFrom(second) == null)
					{
						//preserve minDistance between constraint nodes
						Edge edge = constraintGraph.CreateEdge(second, first);
						minLengths.SetInt(edge, firstLayer - secondLayer);
						edgeWeights.SetInt(edge, 1);
						createdEdges++;
					}
				}
				helperCursor.Next();
			}

			//order nodes of the same layer by their topological order
			INodeMap order = constraintGraph.CreateNodeMap();
			// New edges go from the earlier to the later node of this topological order, so they
			// add no directed cycle to the constraint graph.
			TopologicalSort.Order(TopologicalSort.SortNodes(constraintGraph), order);
			INodeCursor sameLayerCursor = sameLayerHelpers.Nodes();
			while (sameLayerCursor.Ok)
			{
				Node helper = sameLayerCursor.Node;
				Node first = (Node)firstTargets.Get(helper);
				int firstIndex = order.GetInt(first);
				Node second = (Node)secondTargets.Get(helper);
				int secondIndex = order.GetInt(second);
				// Minimum length 1 with weight 100 forces the pair at least one layer apart and
				// keeps the gap short, the earlier node in topological order staying above.
				if (firstIndex > secondIndex)
				{
					if (first.FindEdgeFrom(second) == null)
					{
						//preserve minDistance >= 1 between constraint nodes
						Edge edge = constraintGraph.CreateEdge(second, first);
						minLengths.SetInt(edge, 1);
						edgeWeights.SetInt(edge, 100);
						createdEdges++;
					}
				}
				else if (first.FindEdgeTo(second) == null)
				{
					//preserve minDistance >= 1 between constraint nodes
					Edge edge = constraintGraph.CreateEdge(first, second);
					minLengths.SetInt(edge, 1);
					edgeWeights.SetInt(edge, 100);
					createdEdges++;
				}
				sameLayerCursor.Next();
			}

			constraintGraph.DisposeNodeMap(order);
		}

		private void CollectReversedEdges(LayoutGraph graph, INodeMap layer, EdgeList reversedEdges)
		{
			reversedEdges.AddAll(FixedGraphLayerer.FindReversedEdges(graph, layer));
		}

		private void CreateComponentConnectors(LayoutGraph graph)
		{
			helperNodes = new NodeList();
			// Raised once per call after the constraint edges exist, e.g. 2 above or below
			// constraints and 15 edges give 27.
			strongWeight += graph.E + 10;
			// Same-component edges are linked before cross-component ones; both go through
			// ConnectConstraintNodes.
			IEdgeCursor edgeCursor = sameComponentEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				Node source = (Node)constraintNodeMap.Get(edge.Source);
				Node target = (Node)constraintNodeMap.Get(edge.Target);
				ConnectConstraintNodes(source, target, edge, false);
				edgeCursor.Next();
			}

			edgeCursor = crossComponentEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				Node source = (Node)constraintNodeMap.Get(edge.Source);
				Node target = (Node)constraintNodeMap.Get(edge.Target);
				ConnectConstraintNodes(source, target, edge, true);
				edgeCursor.Next();
			}
		}

		private void ConnectConstraintNodes(Node source, Node target, Edge edge, bool crossComponent)
		{
			// The initial layers pick which end the helper keeps on top: the end with the smaller
			// initial layer becomes the helper's first target.
			int sourceLayer = initialLayers.GetInt(source);
			int targetLayer = initialLayers.GetInt(target);

			// A direct edge in either direction, such as one from an above or below constraint,
			// absorbs the layout edge: its weight becomes the larger of the two, e.g. constraint
			// weight 0 and edge weight 4 give 4.
			Edge existing = source.FindEdgeBetween(target);
			if (existing != null)
			{
				//There already is such an undirected edge
				int weight = edgeWeightProvider == null ? 1 : edgeWeightProvider.GetInt(edge);
				int maxWeight = Math.Max(weight, edgeWeights.GetInt(existing));
				edgeWeights.SetInt(existing, maxWeight);
			}
			else if (source != target)
			{
				// Ends merged into one constraint node, or a self-loop, get no helper.
				if (sourceLayer < targetLayer)
				{
					CreateHelperNode(source, target, edge, false, false);
				}
				else if (sourceLayer == targetLayer)
				{
					CreateHelperNode(source, target, edge, true, true);
				}
				else
				{
					// The target lies higher in the initial layering, so it is passed as first and
					// the pair counts as reversed.
					CreateHelperNode(target, source, edge, false, true);
				}
			}
		}

		private void CreateHelperNode(Node first, Node second, Edge edge, bool sameLayer, bool reversed)
		{
			// The helper pulls toward both ends: helper-to-first has weight strongWeight and
			// minimum 0, helper-to-second minimum 1, so second must sit at least one rank below
			// the helper, not below first. With first at rank 3 and second forced to rank 1, the
			// helper can take rank 0 at cost strongWeight*3 plus weight*1, so the edge's preferred
			// direction is broken at a cost instead of making the ranking infeasible.
			Node helper = constraintGraph.CreateNode();
			helperNodes.Add(helper);

			Edge firstEdge = constraintGraph.CreateEdge(helper, first);
			int weight = edgeWeightProvider == null ? 1 : edgeWeightProvider.GetInt(edge);
			edgeWeights.SetInt(firstEdge, strongWeight);
			minLengths.SetInt(firstEdge, 0);

			Edge secondEdge = constraintGraph.CreateEdge(helper, second);
			// Ends with equal initial layers get strongWeight and minimum 0 on both edges, pulling
			// them to the same rank.
			edgeWeights.SetInt(secondEdge, sameLayer ? strongWeight : weight);
			minLengths.SetInt(secondEdge, sameLayer ? 0 : 1);
		}

		private void AssignInitialLayers(Graph graph)
		{
			// These lists are rebuilt each call for CreateComponentConnectors.
			initialLayers = constraintGraph.CreateNodeMap();
			crossComponentEdges = new EdgeList();
			sameComponentEdges = new EdgeList();
			EdgeList reversed = new EdgeList();
			EdgeList temporaryEdges = new EdgeList();
			GraphHider hider = new GraphHider(constraintGraph);
			// Edges of the top and bottom nodes reach every other node, so they are hidden to keep
			// the component labels from joining everything.
			if (topNode != null)
			{
				hider.HideEdges(topNode.CreateEdgeCursor());
			}
			if (bottomNode != null)
			{
				hider.HideEdges(bottomNode.CreateEdgeCursor());
			}

			INodeMap components = constraintGraph.CreateNodeMap();
			// Component labels are taken before any layout edge is added, so they reflect the
			// constraint edges alone.
			ConnectivityAlgorithms.LabelComponents(constraintGraph, components);
			IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				Node source = (Node)constraintNodeMap.Get(edge.Source);
				Node target = (Node)constraintNodeMap.Get(edge.Target);
				if (source != target)
				{
					int sourceComponent = components.GetInt(source);
					int targetComponent = components.GetInt(target);
					// A temporary copy of each layout edge lets the core layerer see the original
					// structure; all copies are removed again below.
					Edge temporaryEdge = constraintGraph.CreateEdge(source, target);
					temporaryEdges.Add(temporaryEdge);
					if (sourceComponent == targetComponent)
					{
						sameComponentEdges.Add(edge);
					}
					else
					{
						crossComponentEdges.Add(edge);
					}
				}
				edgeCursor.Next();
			}

			// Edges that ConnectComponents adds to join the components are also treated as
			// temporary.
			temporaryEdges.AddAll(ConnectivityAlgorithms.ConnectComponents(constraintGraph));
			// The value returned by the core layerer is used as the highest layer when placing the
			// bottom node.
			int maxLayer = coreLayerer.ApplyGivenLayers(constraintGraph, initialLayers, reversed);
			IEdgeCursor reversedCursor = reversed.Edges();
			while (reversedCursor.Ok)
			{
				// Edges the core layerer reports as reversed are flipped in the constraint graph;
				// temporary ones among them are removed right after.
				constraintGraph.ReverseEdge(reversedCursor.Edge);
				reversedCursor.Next();
			}

			IEdgeCursor temporaryCursor = temporaryEdges.Edges();
			while (temporaryCursor.Ok)
			{
				constraintGraph.RemoveEdge(temporaryCursor.Edge);
				temporaryCursor.Next();
			}

			hider.UnhideAll();
			// The top node gets -1, above every assigned layer, and the bottom node one past the
			// highest, e.g. maxLayer 4 gives 5.
			if (topNode != null)
			{
				//nodes to be placed above all other nodes
				initialLayers.SetInt(topNode, -1);
			}

			if (bottomNode != null)
			{
				//nodes to be placed below all other nodes
				initialLayers.SetInt(bottomNode, maxLayer + 1);
			}

			constraintGraph.DisposeNodeMap(components);
		}

		/// <summary>
		/// Checks that the constraints do not contain cycles.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// If circular constraints are detected.
		/// </exception>
		protected virtual void CheckNoCircularConstraints()
		{
			// Throws when GraphPredicates.IsForest rejects the constraint graph after merging.
			if (!GraphPredicates.IsForest(constraintGraph))
			{
				throw new System.ArgumentException("Circular constraints detected");
			}
		}

		private int RankConstraintGraph(LayoutGraph graph, INodeMap layer)
		{
			// Ranks are computed on the constraint graph and then copied to layout nodes through
			// groupedNodes.
			INodeMap ranks = constraintGraph.CreateNodeMap();
			INodeMap nodeRanks = graph.CreateNodeMap();
			INodeMap components = constraintGraph.CreateNodeMap();
			int componentCount = ConnectivityAlgorithms.LabelComponents(constraintGraph, components);
			PartitionedGraphRemover remover = new PartitionedGraphRemover(constraintGraph, components);

			int component = 0;
			while (component < componentCount)
			{
				// Each labelled component is ranked on its own after the remover is asked to take
				// out the nodes of the other partitions.
				remover.RemoveNodesOutsidePartition(component);
				NetworkSimplexRanking.Simplex(constraintGraph, ranks, edgeWeights, minLengths);
				//apply the rank of each constraint node to the nodes it represents
				INodeCursor nodeCursor = constraintGraph.CreateNodeCursor();
				while (nodeCursor.Ok)
				{
					Node constraintNode = nodeCursor.Node;
					int rank = ranks.GetInt(constraintNode);
					// Helper nodes represent no layout node and are skipped.
					NodeList represented = (NodeList)groupedNodes.Get(constraintNode);
					if (represented != null)
					{
						INodeCursor representedCursor = represented.Nodes();
						while (representedCursor.Ok)
						{
							Node node = representedCursor.Node;
							nodeRanks.SetInt(node, rank);
							representedCursor.Next();
						}
					}
					nodeCursor.Next();
				}
				component++;
			}

			// The collected ranks are turned into the layer map, and the returned count is the
			// result.
			int layerCount =
			new GivenLayersLayerer().AssignNormalizedLayers(graph, nodeRanks,
				layer);
			graph.DisposeNodeMap(nodeRanks);
			constraintGraph.DisposeNodeMap(ranks);
			constraintGraph.DisposeNodeMap(components);
			// Nodes taken out by the remover are handed back before returning.
			remover.FlushPendingCells();
			return layerCount;
		}

		private int AssignLayersPerComponent(LayoutGraph graph, INodeMap layer, EdgeList reversedEdges)
		{
			// The core layerer runs once per connected component and the largest value it returns
			// is the result; all runs write into the same layer map and reversed edge list.
			INodeMap components = graph.CreateNodeMap();
			int componentCount = ConnectivityAlgorithms.LabelComponents(graph, components);
			PartitionedGraphRemover remover = new PartitionedGraphRemover(graph, components);
			int maxLayer = 0;
			int component = 0;
			while (component < componentCount)
			{
				remover.RemoveNodesOutsidePartition(component);
				maxLayer = Math.Max(maxLayer, coreLayerer.ApplyGivenLayers(graph, layer, reversedEdges));
				component++;
			}
			remover.FlushPendingCells();

			graph.DisposeNodeMap(components);
			return maxLayer;
		}

		private void BuildConstraintGraph(LayoutGraph graph)
		{
			// Merge edges are collected first and merged only after all constraints and top or
			// bottom edges exist.
			IEdgeMap mergeMarks = constraintGraph.CreateEdgeMap();
			edgeWeights = constraintGraph.CreateEdgeMap();
			minLengths = constraintGraph.CreateEdgeMap();
			IDataAccessor nodeIds = graph.GetDataProvider(LayouterKeys.NodeIdDpKey);
			EdgeList mergeEdges = new EdgeList();
			INodeMap atBottom = constraintGraph.CreateNodeMap();
			INodeMap atTop = constraintGraph.CreateNodeMap();
			INodeMap excludedNodes = constraintGraph.CreateNodeMap();
			topNode = null;
			bottomNode = null;
			hasNoConstraints = true;

			INodeCursor nodeCursor = graph.CreateNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				// Every layout node gets a constraint node here, whether or not it has
				// constraints.
				Node constraintNode = GetConstraintNode(node);
				if (constraintsMemento != null)
				{
					// The memento is keyed the same way idToNode was filled: by ID, or by the node
					// itself.
					object id = nodeIds != null ? nodeIds.Get(node) : node;
					DoublyLinkedList constraints = (DoublyLinkedList)constraintsMemento.Get(id);
					if (constraints != null)
					{
						hasNoConstraints = false;
						ICursor constraintCursor = constraints.Cursor();
						while (constraintCursor.Ok)
						{
							PlacementConstraint constraint = constraintCursor.Current as PlacementConstraint;
							if (constraint != null)
							{
								// The reference is resolved even for top or bottom constraints,
								// whose ReferenceId is null.
								Node referenceNode = GetConstraintNode((Node)idToNode.Get(constraint.ReferenceId));
								if (constraintNode != null)
								{
									Edge edge;
									switch (constraint.Kind)
									{
										// A second at-bottom node is tied to the bottom node by a
										// merge edge; the atBottom mark keeps it from getting an
										// edge to the bottom node below.
										case PlacementConstraint.AtBottom:
											if (bottomNode != null)
											{
												edge = constraintGraph.CreateEdge(constraintNode, bottomNode);
												mergeEdges.Add(edge);
												mergeMarks.SetBool(edge, true);
											}
											else
											{
												bottomNode = constraintNode;
											}
											atBottom.SetBool(constraintNode, true);
											break;
										// Below: the edge runs from the reference to the
										// constrained node, with the constraint's minimum distance
										// as minimum length; with the default weight 0 the
										// distance is only a lower bound.
										case PlacementConstraint.Below:
											if (referenceNode != null)
											{
												edge = constraintGraph.CreateEdge(referenceNode, constraintNode);
												minLengths.SetInt(edge, constraint.MinDistance);
												edgeWeights.SetInt(edge, constraint.Weight);
												strongWeight++;
											}
											break;
										case PlacementConstraint.AtTop:
											if (topNode != null)
											{
												edge = constraintGraph.CreateEdge(constraintNode, topNode);
												mergeEdges.Add(edge);
												mergeMarks.SetBool(edge, true);
											}
											else
											{
												topNode = constraintNode;
											}
											atTop.SetBool(constraintNode, true);
											break;
										// Above: the edge runs from the constrained node to the
										// reference.
										case PlacementConstraint.Above:
											if (referenceNode != null)
											{
												edge = constraintGraph.CreateEdge(constraintNode, referenceNode);
												minLengths.SetInt(edge, constraint.MinDistance);
												edgeWeights.SetInt(edge, constraint.Weight);
												strongWeight++;
											}
											break;
										// SameLayer only adds a merge edge; the two nodes become
										// one constraint node below.
										case PlacementConstraint.SameLayer:
											if (referenceNode != null)
											{
												edge = constraintGraph.CreateEdge(constraintNode, referenceNode);
												mergeEdges.Add(edge);
												mergeMarks.SetBool(edge, true);
											}
											break;
										default:
											break;
									}
								}
							}
							constraintCursor.Next();
						}
					}
				}
				nodeCursor.Next();
			}

			// Weight 0 and minimum length 1 put every unmarked node at least one rank below the
			// top node without pulling it up.
			if (topNode != null)
			{
				//all other nodes are placed below the top node
				INodeCursor cursor = constraintGraph.CreateNodeCursor();
				while (cursor.Ok)
				{
					Node other = cursor.Node;
					if (!atTop.GetBool(other) && !excludedNodes.GetBool(other))
					{
						Edge edge = constraintGraph.CreateEdge(topNode, other);
						minLengths.SetInt(edge, 1);
						edgeWeights.SetInt(edge, 0);
					}
					cursor.Next();
				}
			}

			if (bottomNode != null)
			{
				//all other nodes are placed above the bottom node
				INodeCursor cursor = constraintGraph.CreateNodeCursor();
				while (cursor.Ok)
				{
					Node other = cursor.Node;
					if (!atBottom.GetBool(other) && !excludedNodes.GetBool(other))
					{
						Edge edge = constraintGraph.CreateEdge(other, bottomNode);
						minLengths.SetInt(edge, 1);
						edgeWeights.SetInt(edge, 0);
					}
					cursor.Next();
				}
			}

			//merge the constraint nodes that have to share a layer
			IEdgeCursor mergeCursor = mergeEdges.Edges();
			while (mergeCursor.Ok)
			{
				Edge mergeEdge = mergeCursor.Edge;
				Node source = mergeEdge.Source;
				Node target = mergeEdge.Target;
				// The merge edge is removed first so it is not rewired into a self-loop.
				constraintGraph.RemoveEdge(mergeEdge);
				// A pending merge edge whose ends were already merged by an earlier step has equal
				// ends and is skipped.
				if (source != target || !mergeMarks.GetBool(mergeEdge))
				{
					// The edges are copied into a list first, because ChangeEdge alters the node's
					// adjacency while it is walked.
					EdgeList edges = new EdgeList(target.CreateOutEdgeCursor());
					IEdgeCursor edgeCursor = edges.Edges();
					while (edgeCursor.Ok)
					{
						Edge outEdge = edgeCursor.Edge;
						constraintGraph.ChangeEdge(outEdge, source, outEdge.Target);
						edgeCursor.Next();
					}

					edges = new EdgeList(target.CreateInEdgeCursor());
					edgeCursor = edges.Edges();
					while (edgeCursor.Ok)
					{
						Edge inEdge = edgeCursor.Edge;
						constraintGraph.ChangeEdge(inEdge, inEdge.Source, source);
						edgeCursor.Next();
					}

					// The target's layout nodes join the source's list and are repointed to the
					// source in constraintNodeMap.
					NodeList mergedNodes = (NodeList)groupedNodes.Get(target);
					NodeList sourceNodes = (NodeList)groupedNodes.Get(source);
					if (mergedNodes != null)
					{
						INodeCursor mergedCursor = mergedNodes.Nodes();
						while (mergedCursor.Ok)
						{
							Node merged = mergedCursor.Node;
							sourceNodes.Add(merged);
							constraintNodeMap.Set(merged, source);
							mergedCursor.Next();
						}
					}

					// If the top or bottom node was merged away, the survivor takes over its role.
					if (target == bottomNode)
					{
						bottomNode = source;
					}
					if (target == topNode)
					{
						topNode = source;
					}
					constraintGraph.RemoveNode(target);
				}
				mergeCursor.Next();
			}

			constraintGraph.DisposeEdgeMap(mergeMarks);
			constraintGraph.DisposeNodeMap(atBottom);
			constraintGraph.DisposeNodeMap(excludedNodes);
			constraintGraph.DisposeNodeMap(atTop);
		}

		private Node GetConstraintNode(Node node)
		{
			// A null node, such as an unresolved reference, yields null.
			if (node == null)
			{
				return null;
			}

			Node constraintNode = (Node)constraintNodeMap.Get(node);
			if (constraintNode == null)
			{
				//it does not exist yet - create new node
				constraintNode = constraintGraph.CreateNode();
				constraintNodeMap.Set(node, constraintNode);
				NodeList represented = new NodeList();
				represented.Add(node);
				groupedNodes.Set(constraintNode, represented);
			}

			return constraintNode;
		}

		/// <summary>
		/// This implementation integrates a <code>CoreLayerer</code> that can be specified by
		/// calling the appropriate constructor.
		/// </summary>
		public virtual void AssignLayers(LayoutGraph graph, ILayerList layers,
			IItemDataProvider ldp)
		{
			// The adapter presents this layerer through the ILayerList interface.
			new LayererAdapter(this).AssignLayers(graph, layers, ldp);
		}

		/// <summary>
		/// Creates a factory that stores constraints for the nodes of the given graph.
		/// </summary>
		public static IConstraintFactory CreateConstraintFactory(Graph g)
		{
			// The factory registers its memento at the graph at construction, where
			// ApplyGivenLayers finds it.
			return new ConstraintFactory(g);
		}

		internal class PlacementConstraint : Incremental.IPlacementConstraint
		{
			/// <summary>
			/// Kind values read by BuildConstraintGraph; any other value is ignored.
			/// </summary>
			internal const sbyte SameLayer = 0;
			internal const sbyte Above = -1;
			internal const sbyte Below = 1;
			internal const sbyte AtTop = 2;
			internal const sbyte AtBottom = -2;

			private object referenceId;
			private int minDistance;
			private sbyte kind;
			private int weight;

			/// <summary>
			/// Without an explicit weight the constraint weight is 0.
			/// </summary>
			public PlacementConstraint(sbyte kind, object referenceId, int minDistance) : this(kind, referenceId, minDistance, 0)
			{
			}

			public PlacementConstraint(sbyte kind, object referenceId, int minDistance, int weight)
			{
				this.referenceId = referenceId;
				this.minDistance = minDistance;
				this.kind = kind;
				this.weight = weight;
			}

			public virtual object ReferenceId
			{
				get { return referenceId; }
			}

			public virtual int MinDistance
			{
				get { return minDistance; }
			}

			public virtual int Weight
			{
				get { return weight; }
			}

			public virtual sbyte Kind
			{
				get { return kind; }
			}

			/// <summary>
			/// Which of two constraints to the top (or the bottom) of one node wins: the higher;
			/// 0 unless the factory's caller sets it.
			/// </summary>
			public virtual int Priority { get; set; }
		}

		/// <summary>
		/// Factory interface that is used to build and store constraints
		/// that can be used with the <see cref="ConstraintLayerer" /> algorithm.
		/// </summary>
		public interface IConstraintFactory
		{
			/// <summary>
			/// Returns the memento instance that encapsulates the constraint specification
			/// attached to the nodes of the graph
			/// with which this factory is associated.
			/// </summary>
			object Memento { get; }

			void Dispose();
			void AddPlaceNodeBelowConstraint(object referenceId, object belowId);

			void AddPlaceNodeBelowConstraint(object referenceId, object belowId,
				int minDistance);

			void AddPlaceNodeBelowConstraint(object referenceId, object belowId,
				int minDistance, int weight);

			void AddPlaceNodeAboveConstraint(object referenceId, object aboveId);

			void AddPlaceNodeAboveConstraint(object referenceId, object aboveId,
				int minDistance);

			void AddPlaceNodeAboveConstraint(object referenceId, object aboveId,
				int minDistance, int weight);

			void AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);

			void AddPlaceNodeAtTopConstraint(object nodeId);

			void AddPlaceNodeAtBottomConstraint(object nodeId);

			void RemoveConstraints(object nodeId);
		}

		/// <summary>
		/// A <code>ConstraintFactory</code> that stores the constraints in a memento
		/// registered at the graph.
		/// </summary>
		private class ConstraintFactory : IConstraintFactory
		{
			private Graph graph;

			private DoubleDataProvider memento;

			public ConstraintFactory(Graph graph)
			{
				this.graph = graph;
				// The memento is exposed through a constant provider under
				// LayerConstraintsMementoDpKey.
				memento = MapFactory.CreateHashedDataMap();
				if (graph != null)
				{
					graph.AddDataProvider(LayerConstraintsMementoDpKey,
						DataProviderFactory.CreateConstantDataProvider(memento));
				}
			}

			public virtual object Memento
			{
				get { return memento; }
			}

			public virtual void Dispose()
			{
				// Removes the provider from the graph and drops the memento.
				if (graph != null)
				{
					graph.RemoveDataProvider(LayerConstraintsMementoDpKey);
					graph = null;
				}

				memento = null;
			}

			public virtual void AddPlaceNodeBelowConstraint(object referenceId,
				object belowId)
			{
				// Constraints are stored on the constrained node's ID, with the reference ID
				// inside; the default minimum distance is 1.
				AddConstraint(belowId, new PlacementConstraint(PlacementConstraint.Below,
					referenceId, 1));
			}

			public virtual void AddPlaceNodeBelowConstraint(object referenceId,
				object belowId, int minDistance)
			{
				AddConstraint(belowId, new PlacementConstraint(PlacementConstraint.Below,
					referenceId, minDistance));
			}

			public virtual void AddPlaceNodeBelowConstraint(object referenceId,
				object belowId, int minDistance, int weight)
			{
				AddConstraint(belowId, new PlacementConstraint(PlacementConstraint.Below,
					referenceId, minDistance, weight));
			}

			public virtual void AddPlaceNodeAboveConstraint(object referenceId,
				object aboveId)
			{
				AddConstraint(aboveId, new PlacementConstraint(PlacementConstraint.Above,
					referenceId, 1));
			}

			public virtual void AddPlaceNodeAboveConstraint(object referenceId,
				object aboveId, int minDistance)
			{
				AddConstraint(aboveId, new PlacementConstraint(PlacementConstraint.Above,
					referenceId, minDistance));
			}

			public virtual void AddPlaceNodeAboveConstraint(object referenceId,
				object aboveId, int minDistance, int weight)
			{
				AddConstraint(aboveId, new PlacementConstraint(PlacementConstraint.Above,
					referenceId, minDistance, weight));
			}

			public virtual void AddPlaceNodeInSameLayerConstraint(object referenceId,
				object sameLayerId)
			{
				// The minimum distance of a same-layer constraint is not read, as it only produces
				// a merge edge.
				AddConstraint(sameLayerId, new PlacementConstraint(PlacementConstraint.SameLayer,
					referenceId, 0));
			}

			public virtual void AddPlaceNodeAtTopConstraint(object nodeId)
			{
				// Top and bottom constraints carry no reference.
				AddConstraint(nodeId, new PlacementConstraint(PlacementConstraint.AtTop, null, 0));
			}

			public virtual void AddPlaceNodeAtBottomConstraint(object nodeId)
			{
				AddConstraint(nodeId, new PlacementConstraint(PlacementConstraint.AtBottom, null, 0));
			}

			public virtual void RemoveConstraints(object nodeId)
			{
				// Setting null makes ApplyGivenLayers find no list for this ID.
				memento.Set(nodeId, null);
			}

			private void AddConstraint(object nodeId, PlacementConstraint constraint)
			{
				// The list is created lazily per ID; several constraints on one node accumulate in
				// order.
				DoublyLinkedList constraints = (DoublyLinkedList)memento.Get(nodeId);
				if (constraints == null)
				{
					constraints = new DoublyLinkedList();
					memento.Set(nodeId, constraints);
				}

				constraints.Add(constraint);
			}
		}
	}
}
