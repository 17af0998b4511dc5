/*
 * Assigns layers to a hierarchic graph while honoring partition grid rows and per-node layer
 * constraints: top and bottom placement, same-layer and ordering constraints, all looked up by
 * node id. When there are no constraints and no edge weights, it hands the work to a core or
 * incremental layerer. Otherwise AssignLayers builds a helper graph in which each existing layer
 * and each constrained group of nodes is one node, and weighted, minimum-length edges encode the
 * rules. CreateConstraintGraph builds that skeleton, BuildComponentGraph gives it preliminary
 * layers, and CreateComponentEdges models the graph edges. SolveLayers then ranks everything with
 * network simplex, and NormalizeRowLayers tightens the result row by row. The instance fields
 * carry state between these steps, so they only work in the order AssignLayers calls them, and one
 * instance cannot run two layerings at once.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Util;

    /// <summary>
    /// Represents a <see cref="IIncrementalLayerer"/> that respects layer constraints
    /// and partition grid rows and delegates the basic layering to a core layerer.
    /// </summary>
    public class ConstraintIncrementalLayerer : IIncrementalLayerer {
        /// <summary>
        /// Data provider key for the weights of the edges that are used during layering.
        /// </summary>
        public static readonly string EdgeWeightsDpKey = "y.layout.hierarchic.incremental.ConstraintIncrementalLayerer.EDGE_WEIGHTS_DPKEY";

        /// <summary>
        /// Key under which BuildComponentGraph registers, only around its ApplyGivenLayers call,
        /// the map from each added helper edge to its graph edge.
        /// </summary>
        private static readonly string OrigEdgesDpKey = "y.layout.hierarchic.incremental.ConstraintIncrementalLayerer.ORIG_EDGES";

        /// <summary>
        /// Rank distance between two neighbouring layers in the helper graph; ranks run at twice
        /// the layer scale, which leaves room for a row boundary node one rank away from members on
        /// either side.
        /// </summary>
        private const int MinLayerDistance = 2;

        /// <summary>
        /// Upper boundary node of the helper graph; same-layer merging in CreateConstraintGraph may
        /// replace it by the node it was folded into.
        /// </summary>
        private Node topNode;

        /// <summary>
        /// Lower boundary node; like topNode, it can be replaced when same-layer merging folds it
        /// into another node.
        /// </summary>
        private Node bottomNode;

        /// <summary>
        /// Helper nodes created by AddEdgeNode, one for each graph edge modelled by a pair of
        /// helper edges.
        /// </summary>
        private NodeList edgeNodes;

        /// <summary>
        /// Helper edges of minimum length 0 that tie nodes to the top, bottom or outermost row
        /// boundary; NormalizeRowLayers strips them and AddSameLayerSeparation never reuses them.
        /// </summary>
        private ObjectList layerEdges;

        /// <summary>
        /// Row boundary nodes: entry i lies above row i and entry i + 1 below it, so n rows give n
        /// + 1 entries, with topNode first and bottomNode last.
        /// </summary>
        private Node[] rowNodes;

        private readonly IIncrementalLayerer coreLayerer;

        /// <summary>
        /// Per-id constraint lists read from the graph's memento provider; null when the graph has
        /// none.
        /// </summary>
        private IDataAccessor constraintsMemento;

        /// <summary>
        /// Maps node ids, or the node itself when it has no id, back to graph nodes; filled at the
        /// start of AssignLayers and cleared at its end.
        /// </summary>
        private HashMapping idToNode;

        private bool noConstraints;

        /// <summary>
        /// Graph whose nodes stand for groups of graph nodes and whose ranks become the new layers.
        /// </summary>
        private LayoutGraph helperGraph;

        /// <summary>
        /// Edge weights and minimum lengths of helperGraph edges; they are handed together to
        /// network simplex.
        /// </summary>
        private IEdgeMap edgeWeights;

        private IEdgeMap edgeMinLengths;

        /// <summary>
        /// Helper node to the NodeList of graph nodes it stands for; top and bottom start with
        /// empty lists, and edge nodes have none.
        /// </summary>
        private INodeMap groupMembers;

        /// <summary>
        /// Preliminary layers from BuildComponentGraph, used by AddComponentEdge to orient edges.
        /// </summary>
        private INodeMap helperLayers;

        /// <summary>
        /// Graph node to the helper node that currently stands for it; MoveMembers re-points
        /// entries when groups are merged or moved.
        /// </summary>
        private INodeMap representatives;

        private IDataAccessor edgeWeightProvider;

        /// <summary>
        /// Weight that lets a helper edge dominate. It grows by the weight of every accepted order
        /// constraint, then by 10 plus the weight of every modelled graph edge.
        /// </summary>
        private int heavyWeight;

        /// <summary>
        /// Graph edges touching an incremental node whose two groups lay in different components of
        /// the constraint skeleton.
        /// </summary>
        private EdgeList interComponentEdges;

        /// <summary>
        /// Graph edges touching an incremental node whose two groups lay in the same skeleton
        /// component.
        /// </summary>
        private EdgeList sameComponentEdges;

        /// <summary>
        /// Edge node to the graph edge it models.
        /// </summary>
        private INodeMap dummyEdgeMap;

        private EdgeList additionalEdges;

        /// <summary>
        /// Nodes marked true here stay hidden during layering, are never treated as incremental,
        /// and get no rank copied in SolveLayers.
        /// </summary>
        private INodeMap virtualNodeMap;

        /// <summary>
        /// When true, HasSameLayerEdges reports none and no separation pass runs.
        /// </summary>
        private bool allowSameLayerEdges;

        ///<param name="coreLayerer">the core layerer to use</param>
        public ConstraintIncrementalLayerer(IIncrementalLayerer coreLayerer) {
            virtualNodeMap = null;
            this.coreLayerer = coreLayerer;
        }

        internal virtual INodeMap GetVirtualNodeMap() {
            return virtualNodeMap;
        }

        internal virtual void SetVirtualNodeMap(INodeMap virtualNodeMap) {
            this.virtualNodeMap = virtualNodeMap;
        }

        /// <summary>
        /// Determines whether or not edges between two nodes of the same layer are allowed.
        /// </summary>
        public virtual bool AllowSameLayerEdges {
            get { return allowSameLayerEdges; }
            set { allowSameLayerEdges = value; }
        }

        /// <summary>
        /// Main incremental layering method.
        /// </summary>
        /// <remarks><para>
        /// Calls the core layerer to do the actual layering, or builds a constraint graph and expands the layers
        /// in order to respect constraints or layering requirements.
        /// </para></remarks>
        public virtual void AssignLayers(LayoutGraph g, ILayerList layers, IItemDataProvider ldp) {
            // With no existing layers, every non-virtual node is new. Otherwise only nodes flagged
            // in the incremental-nodes provider are placed, and without that provider the method
            // returns with the layers untouched.
            bool layersEmpty = layers.Size() == 0;
            IDataAccessor incrementalNodes;
            ObjectList incrementalList = new ObjectList(64);
            if (!layersEmpty) {
                incrementalNodes = g.GetDataProvider(GroupedIncrementalLayerer.IncrementalNodesDpKey);
                if (incrementalNodes == null) {
                    return;
                }
                INodeCursor nc = g.CreateNodeCursor();
                while (nc.Ok) {
                    Node node = nc.Node;
                    if (incrementalNodes.GetBool(node)) {
                        incrementalList.Add(node);
                    }
                    nc.Next();
                }
            } else {
                INodeMap incrementalMap = MapFactory.CreateHashedNodeMap();
                INodeCursor nc = g.CreateNodeCursor();
                while (nc.Ok) {
                    Node node = nc.Node;
                    // Virtual nodes are stored as false so that later lookups never count them as
                    // incremental.
                    if (virtualNodeMap != null && virtualNodeMap.GetBool(node)) {
                        incrementalMap.SetBool(node, false);
                    } else {
                        incrementalList.Add(node);
                        incrementalMap.SetBool(node, true);
                    }
                    nc.Next();
                }
                incrementalNodes = incrementalMap;
            }
            // The memento must be read before HasConstraints, because that method consults
            // constraintsMemento.
            IDataAccessor mementoProvider = g.GetDataProvider(LayerConstraintKeys.LayerConstraintsMementoDpKey);
            if (mementoProvider == null) {
                constraintsMemento = null;
            } else {
                constraintsMemento = (IDataAccessor)mementoProvider.Get(g);
            }
            noConstraints = !HasConstraints(g);
            // Fresh helper state for this call; heavyWeight restarts at 0 so weights from an
            // earlier call do not carry over.
            helperGraph = new DefaultLayoutGraph();
            edgeWeightProvider = g.GetDataProvider(EdgeWeightsDpKey);
            representatives = MapFactory.CreateHashedNodeMap();
            groupMembers = helperGraph.CreateNodeMap();
            heavyWeight = 0;
            edgeWeights = helperGraph.CreateEdgeMap();
            edgeMinLengths = helperGraph.CreateEdgeMap();
            // Each existing layer becomes one helper node whose group is the layer's row list, and
            // consecutive layer nodes are chained with minimum length 2 so their order and spacing
            // survive. Example: three layers give L0→L1 and L1→L2, each weighted by the in-degree
            // sum of the target layer's members.
            Node[] layerNodes = new Node[layers.Size()];
            for (int layerIndex = 0; layerIndex < layerNodes.Length; layerIndex++) {
                Node layerNode = helperGraph.CreateNode();
                layerNodes[layerIndex] = layerNode;
                int inDegreeSum = 0;
                // The walk starts at the first cell and follows Previous(), the tail-ward link of
                // these lists, so it visits every cell of the row list.
                LinkedNode cell = layers.GetRow(layerIndex).List.FirstCell;
                while (cell != null) {
                    Node member = (Node)cell.Info;
                    inDegreeSum += member.InDegree;
                    representatives.Set(member, layerNode);
                    cell = cell.Previous();
                }
                groupMembers.Set(layerNode, layers.GetRow(layerIndex).List);
                if (layerIndex > 0) {
                    Edge layerEdge = helperGraph.CreateEdge(layerNodes[layerIndex - 1], layerNode);
                    edgeMinLengths.SetInt(layerEdge, 2);
                    edgeWeights.SetInt(layerEdge, inDegreeSum);
                }
            }
            // Constraints refer to nodes by id, so ids are mapped back to nodes; a node without an
            // id, or with a null id, is its own key.
            IDataAccessor nodeIds = g.GetDataProvider(LayouterKeys.NodeIdDpKey);
            idToNode = new HashMapping();
            if (nodeIds == null) {
                INodeCursor nc = g.CreateNodeCursor();
                while (nc.Ok) {
                    Node node = nc.Node;
                    idToNode.Put(node, node);
                    nc.Next();
                }
            } else {
                INodeCursor nc = g.CreateNodeCursor();
                while (nc.Ok) {
                    Node node = nc.Node;
                    object id;
                    if (nodeIds.Get(node) != null) {
                        id = nodeIds.Get(node);
                    } else {
                        id = node;
                    }
                    idToNode.Put(id, node);
                    nc.Next();
                }
            }
            // The helper skeleton is built only when there are constraints or edge weights to
            // honor.
            additionalEdges = new EdgeList();
            if (!noConstraints || edgeWeightProvider != null) {
                CreateConstraintGraph(g);
            }
            // Virtual nodes stay hidden until the end, so neither layerer nor the helper modelling
            // sees their edges.
            GraphHider hider = new GraphHider(g);
            if (virtualNodeMap != null) {
                INodeCursor nc = g.CreateNodeCursor();
                while (nc.Ok) {
                    Node node = nc.Node;
                    if (virtualNodeMap.GetBool(node)) {
                        hider.HideNode(node);
                    }
                    nc.Next();
                }
            }
            // Plain case: a fresh layering goes through the core layerer, and an addition to
            // existing layers goes through IncrementalLayerer.
            if (noConstraints && edgeWeightProvider == null) {
                if (incrementalList.Empty || layersEmpty) {
                    LayerWithCoreLayerer(g, layers, ldp);
                } else {
                    IncrementalLayerer incrementalLayerer = new IncrementalLayerer();
                    incrementalLayerer.AssignLayers(g, layers, ldp);
                }
                hider.UnhideAll();
                return;
            }
            // Constraint case: give skeleton nodes preliminary layers, model each relevant graph
            // edge in the helper graph, then rank it.
            BuildComponentGraph(g, incrementalNodes);
            dummyEdgeMap = MapFactory.CreateHashedNodeMap();
            CreateComponentEdges(g);
            INodeMap layering = MapFactory.CreateHashedNodeMap();
            SolveLayers(g, layering, virtualNodeMap);
            // A second solve runs only when same-layer edges are forbidden but appeared;
            // AddSameLayerSeparation fixes the current layer gaps and forces a layer between each
            // same-layer pair.
            if (HasSameLayerEdges(g, layering, virtualNodeMap)) {
                AddSameLayerSeparation(layering, additionalEdges);
                SolveLayers(g, layering, virtualNodeMap);
            }
            NormalizeRowLayers(g, layering);
            // Inserts empty layers in front of each existing layer until its index equals the new
            // layer of its first member. Example: old layers mapped to 0 and 3 give no insert for
            // the first, then inserts at 1 and 2, so the second old layer lands at index 3.
            int targetLayer = 0;
            for (int layerIndex = 0; layerIndex < layerNodes.Length; layerIndex++) {
                Node firstMember = ((NodeList)groupMembers.Get(layerNodes[layerIndex])).FirstNode();
                int newLayer = layering.GetInt(firstMember);
                while (newLayer > targetLayer) {
                    layers.Insert(LayerItemType.Normal, targetLayer);
                    targetLayer++;
                }
                targetLayer++;
            }
            // New nodes go into their computed layer, and empty layers are appended when that
            // index lies past the end.
            IIterator it = incrementalList.GetIterator();
            while (it.HasNext) {
                Node node = (Node)it.Next();
                int layer = layering.GetInt(node);
                while (layer >= layers.Size()) {
                    layers.Insert(LayerItemType.Normal, layers.Size());
                }
                layers.GetRow(layer).Add(node);
            }
            hider.UnhideAll();
            idToNode.Clear();
        }

        /// <summary>
        /// Moves each group of linked nodes that lies wholly inside one partition row up, so its
        /// topmost member sits on the row's first used layer. Returns early when there is no
        /// skeleton or fewer than two row boundaries.
        /// </summary>
        private void NormalizeRowLayers(LayoutGraph g, INodeMap layering) {
            IDataAccessor cells = g.GetDataProvider(PartitionGrid.PartitionCellDpKey);
            if (layerEdges == null || rowNodes == null || rowNodes.Length < 2) {
                return;
            }
            // Removing the zero-length layer edges and the inner row boundaries leaves mainly the
            // links between the groups themselves, so the components found next are sets of nodes
            // that move together.
            IIterator it = layerEdges.GetIterator();
            while (it.HasNext) {
                Edge edge = (Edge)it.Next();
                if (helperGraph.Contains(edge)) {
                    helperGraph.RemoveEdge(edge);
                }
            }
            for (int row = 1; row < rowNodes.Length - 1; row++) {
                helperGraph.RemoveNode(rowNodes[row]);
            }
            // Components are found on the stripped graph; helper nodes without a group, such as
            // edge nodes, add no members.
            NodeList[] components = ConnectivityAlgorithms.ConnectedComponents(helperGraph);
            NodeList[] componentMembers = new NodeList[components.Length];
            for (int c = 0; c < components.Length; c++) {
                componentMembers[c] = new NodeList();
                INodeCursor nc = components[c].Nodes();
                while (nc.Ok) {
                    NodeList members = (NodeList)groupMembers.Get(nc.Node);
                    if (members != null) {
                        componentMembers[c].AddAll(members);
                    }
                    nc.Next();
                }
            }
            // rowMinLayers[r] is the smallest layer used by a node in row r, or int.MaxValue when
            // the row has none; row 0 is then forced to start at layer 0.
            int[] rowMinLayers = new int[rowNodes.Length - 1];
            for (int row = 0; row < rowMinLayers.Length; row++) {
                rowMinLayers[row] = int.MaxValue;
            }
            int maxLayer = 0;
            INodeCursor gc = g.CreateNodeCursor();
            while (gc.Ok) {
                Node node = gc.Node;
                int nodeLayer = layering.GetInt(node);
                maxLayer = Math.Max(maxLayer, nodeLayer);
                SpanningCell cell = null;
                if (cells != null) {
                    cell = (SpanningCell)cells.Get(node);
                }
                // Only nodes in a cell with a valid row index count toward a row's start.
                if (cell != null && cell.Row != null && cell.Row.Index >= 0) {
                    rowMinLayers[cell.Row.Index] = Math.Min(rowMinLayers[cell.Row.Index], nodeLayer);
                }
                gc.Next();
            }
            rowMinLayers[0] = 0;
            // layerRows maps each layer to the last non-empty row that starts at or before it.
            // Example: row starts [0, 3, none, 5] with maxLayer 6 send layers 0-2 to row 0, 3-4 to
            // row 1 and 5-6 to row 3.
            int[] layerRows = new int[maxLayer + 1];
            int lastLayer = -1;
            int currentRow = 0;
            for (int row = 0; row < rowMinLayers.Length; row++) {
                int rowStart = rowMinLayers[row];
                if (rowStart != int.MaxValue) {
                    for (int layer = lastLayer + 1; layer < rowStart; layer++) {
                        layerRows[layer] = currentRow;
                    }
                    currentRow = row;
                    lastLayer = rowStart - 1;
                }
            }
            for (int layer = lastLayer + 1; layer < layerRows.Length; layer++) {
                layerRows[layer] = currentRow;
            }
            // Components that reach into more than one row stay where they are. Otherwise every
            // member moves up by the gap between the component's smallest layer and its row's
            // start. Example: members at 7 and 8 in a row starting at 5 move to 5 and 6.
            for (int c = 0; c < componentMembers.Length; c++) {
                NodeList members = componentMembers[c];
                if (members.Count == 0) {
                    continue;
                }
                INodeCursor mc = members.Nodes();
                // The first member's layer seeds minLayer and picks the row that all members are
                // checked against.
                int minLayer = layering.GetInt(mc.Node);
                int componentRow = layerRows[minLayer];
                bool sameRow = true;
                while (mc.Ok) {
                    int memberLayer = layering.GetInt(mc.Node);
                    if (layerRows[memberLayer] != componentRow) {
                        sameRow = false;
                        break;
                    }
                    minLayer = Math.Min(minLayer, memberLayer);
                    mc.Next();
                }
                if (!sameRow) {
                    continue;
                }
                int shift = minLayer - rowMinLayers[componentRow];
                if (shift <= 0) {
                    continue;
                }
                INodeCursor sc = members.Nodes();
                while (sc.Ok) {
                    Node member = sc.Node;
                    layering.SetInt(member, layering.GetInt(member) - shift);
                    sc.Next();
                }
            }
        }

        /// <summary>
        /// True if any edge with neither end in ignoredNodes joins two nodes of equal layer; always
        /// false when same-layer edges are allowed.
        /// </summary>
        private bool HasSameLayerEdges(LayoutGraph g, INodeMap layering, INodeMap ignoredNodes) {
            if (allowSameLayerEdges) {
                return false;
            }
            IEdgeCursor ec = g.CreateEdgeCursor();
            while (ec.Ok) {
                Edge edge = ec.Edge;
                if (ignoredNodes == null || (!ignoredNodes.GetBool(edge.Source) && !ignoredNodes.GetBool(edge.Target))) {
                    if (layering.GetInt(edge.Source) == layering.GetInt(edge.Target)) {
                        return true;
                    }
                }
                ec.Next();
            }
            return false;
        }

        /// <summary>
        /// Replaces each edge node by one direct helper edge that fixes the current layer gap. It
        /// then orients every same-layer pair along a topological order with minimum length 2, so
        /// the next solve puts the two ends in different layers.
        /// </summary>
        private void AddSameLayerSeparation(INodeMap layering, EdgeList extraEdges) {
            NodeList sameLayerNodes = new NodeList();
            HashMapping edgeSources = new HashMapping();
            HashMapping edgeTargets = new HashMapping();
            // Each edge node has the two out-edges made by AddEdgeNode; their targets are recorded
            // before the edge nodes are removed.
            INodeCursor nc = edgeNodes.Nodes();
            while (nc.Ok) {
                Node edgeNode = nc.Node;
                INodeCursor sc = edgeNode.CreateSuccessorCursor();
                Node first = sc.Node;
                sc.Next();
                Node second = sc.Node;
                edgeSources.Put(edgeNode, first);
                edgeTargets.Put(edgeNode, second);
                nc.Next();
            }
            nc = edgeNodes.Nodes();
            while (nc.Ok) {
                helperGraph.RemoveNode(nc.Node);
                nc.Next();
            }
            // Layer edges are never reused, so their zero minimum length stays as it is; a new
            // parallel edge takes the bound instead.
            NodeSet skeletonEdges = new NodeSet(layerEdges);
            nc = edgeNodes.Nodes();
            while (nc.Ok) {
                Node edgeNode = nc.Node;
                Node source = (Node)edgeSources.Get(edgeNode);
                Node target = (Node)edgeTargets.Get(edgeNode);
                // Layers are read from each group's first member, and the gap is doubled to the
                // helper rank scale. Example: layers 2 and 5 give an edge of minimum length 6 from
                // the lower group to the higher one, or raise an existing edge's bound to 6.
                int sourceLayer = layering.GetInt(((NodeList)groupMembers.Get(source)).FirstNode());
                int targetLayer = layering.GetInt(((NodeList)groupMembers.Get(target)).FirstNode());
                if (source != target) {
                    if (sourceLayer == targetLayer) {
                        sameLayerNodes.Add(edgeNode);
                    } else if (sourceLayer < targetLayer) {
                        Edge edge = source.FindEdgeTo(target);
                        if (edge == null || skeletonEdges.Contains(edge)) {
                            edge = helperGraph.CreateEdge(source, target);
                            edgeMinLengths.SetInt(edge, 2 * (targetLayer - sourceLayer));
                            edgeWeights.SetInt(edge, 1);
                        } else {
                            edgeMinLengths.SetInt(edge, Math.Max(edgeMinLengths.GetInt(edge), 2 * (targetLayer - sourceLayer)));
                            edgeWeights.SetInt(edge, Math.Max(edgeWeights.GetInt(edge), 1));
                        }
                    } else {
                        Edge edge = source.FindEdgeFrom(target);
                        if (edge == null || skeletonEdges.Contains(edge)) {
                            edge = helperGraph.CreateEdge(target, source);
                            edgeMinLengths.SetInt(edge, 2 * (sourceLayer - targetLayer));
                            edgeWeights.SetInt(edge, 1);
                        } else {
                            edgeMinLengths.SetInt(edge, Math.Max(edgeMinLengths.GetInt(edge), 2 * (sourceLayer - targetLayer)));
                            edgeWeights.SetInt(edge, Math.Max(edgeWeights.GetInt(edge), 1));
                        }
                    }
                }
                nc.Next();
            }
            // Same-layer pairs get an edge from the node earlier in this order to the later one,
            // so none of the edges added below can close a cycle.
            INodeMap order = helperGraph.CreateNodeMap();
            TopologicalSort.Order(TopologicalSort.SortNodes(helperGraph), order);
            nc = sameLayerNodes.Nodes();
            while (nc.Ok) {
                Node edgeNode = nc.Node;
                Node source = (Node)edgeSources.Get(edgeNode);
                int sourceIndex = order.GetInt(source);
                Node target = (Node)edgeTargets.Get(edgeNode);
                int targetIndex = order.GetInt(target);
                if (sourceIndex > targetIndex) {
                    Edge edge = source.FindEdgeFrom(target);
                    if (edge == null || skeletonEdges.Contains(edge)) {
                        edge = helperGraph.CreateEdge(target, source);
                        edgeMinLengths.SetInt(edge, 2);
                        edgeWeights.SetInt(edge, 1);
                    } else {
                        edgeMinLengths.SetInt(edge, Math.Max(edgeMinLengths.GetInt(edge), 2));
                    }
                } else {
                    Edge edge = source.FindEdgeTo(target);
                    if (edge == null || skeletonEdges.Contains(edge)) {
                        edge = helperGraph.CreateEdge(source, target);
                        edgeMinLengths.SetInt(edge, 2);
                        edgeWeights.SetInt(edge, 1);
                    } else {
                        edgeMinLengths.SetInt(edge, Math.Max(edgeMinLengths.GetInt(edge), 2));
                    }
                }
                nc.Next();
            }
            helperGraph.DisposeNodeMap(order);
        }

        /// <summary>
        /// Removes edges of minimal cost until the graph contains no cycles and then reinserts
        /// every removed edge that does not close a cycle again.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The cost of the edges is taken from the given <see cref="IDataAccessor"/>.
        /// If it is null all costs are set to 1.
        /// </para>
        /// </remarks>
        internal static void BreakCycles(Graph g, IDataAccessor minlen) {
            // Nothing to do when the graph already passes the same IsForest check used during
            // reinsertion.
            if (GraphPredicates.IsForest(g)) {
                return;
            }
            // Without a cost accessor, every edge costs 1.
            if (minlen == null) {
                minlen = DataProviderFactory.CreateConstantDataProvider(1);
            }
            // len holds the remaining cost of each edge, and that cost shrinks across rounds.
            IEdgeMap len = MapFactory.CreateHashedEdgeMap();
            IEdgeCursor sortedEdges = g.CreateEdgeCursor();
            while (sortedEdges.Ok) {
                Edge e = sortedEdges.Edge;
                len.SetInt(e, minlen.GetInt(e));
                sortedEdges.Next();
            }
            EdgeList removedEdges = new EdgeList();
            EdgeList cycleEdges;
            // Each round takes the edges CollectDfsEdges reports. A single edge is removed
            // outright; otherwise the smallest remaining cost is subtracted from all of them and
            // those reaching 0 are removed. Example: costs 3, 5, 3 become 0, 2, 0, so two edges go
            // and the third keeps cost 2.
            while (!(cycleEdges = CycleEdgeFinder.CollectDfsEdges(g, true)).Empty) {
                if (cycleEdges.Count == 1) {
                    Edge e = cycleEdges.FirstEdge();
                    removedEdges.Add(e);
                    g.RemoveEdge(e);
                } else {
                    int minCost = int.MaxValue;
                    IEdgeCursor neg = cycleEdges.Edges();
                    while (neg.Ok) {
                        int cost = len.GetInt(neg.Edge);
                        if (cost < minCost) {
                            minCost = cost;
                        }
                        neg.Next();
                    }
                    neg = cycleEdges.Edges();
                    while (neg.Ok) {
                        Edge e = neg.Edge;
                        int cost = len.GetInt(e) - minCost;
                        len.SetInt(e, cost);
                        if (cost == 0) {
                            removedEdges.Add(e);
                            g.RemoveEdge(e);
                        }
                        neg.Next();
                    }
                }
            }
            // Removed edges are retried in order of descending original cost, and each one stays
            // only if the graph still passes IsForest after reinsertion.
            removedEdges.Sort(new DistanceComparer(minlen));
            IEdgeCursor removedCursor = removedEdges.Edges();
            while (removedCursor.Ok) {
                Edge e = removedCursor.Edge;
                g.ReinsertEdge(e);
                if (!GraphPredicates.IsForest(g)) {
                    g.RemoveEdge(e);
                }
                removedCursor.Next();
            }
        }

        /// <summary>
        /// Raises heavyWeight above the summed weight of all modelled graph edges, then models the
        /// same-component edges first and the inter-component edges after them.
        /// </summary>
        private void CreateComponentEdges(LayoutGraph g) {
            IDataAccessor cells = g.GetDataProvider(PartitionGrid.PartitionCellDpKey);
            edgeNodes = new NodeList();
            heavyWeight += 10;
            IEdgeCursor ec = sameComponentEdges.Edges();
            while (ec.Ok) {
                heavyWeight += GetEdgeWeight(ec.Edge);
                ec.Next();
            }
            ec = interComponentEdges.Edges();
            while (ec.Ok) {
                heavyWeight += GetEdgeWeight(ec.Edge);
                ec.Next();
            }
            // Edges are modelled only after heavyWeight is final, because AddEdgeNode stamps its
            // current value on the edges it creates.
            ec = sameComponentEdges.Edges();
            while (ec.Ok) {
                AddComponentEdge(ec.Edge, cells);
                ec.Next();
            }
            ec = interComponentEdges.Edges();
            while (ec.Ok) {
                AddComponentEdge(ec.Edge, cells);
                ec.Next();
            }
        }

        /// <summary>
        /// Models one graph edge between its endpoints' helper nodes; an edge inside a single group
        /// adds nothing.
        /// </summary>
        private void AddComponentEdge(Edge edge, IDataAccessor cells) {
            Node source = (Node)representatives.Get(edge.Source);
            Node target = (Node)representatives.Get(edge.Target);
            if (source == target) {
                return;
            }
            SpanningCell sourceCell = null;
            if (cells != null) {
                sourceCell = (SpanningCell)cells.Get(edge.Source);
            }
            SpanningCell targetCell = null;
            if (cells != null) {
                targetCell = (SpanningCell)cells.Get(edge.Target);
            }
            // Endpoints in different partition rows get one direct edge from the group in the
            // lower-indexed row to the other group, with the edge's weight and one layer of
            // minimum distance.
            if (sourceCell != null && targetCell != null && sourceCell.Row.Index != targetCell.Row.Index) {
                Edge rowEdge;
                if (sourceCell.Row.Index <= targetCell.Row.Index) {
                    rowEdge = helperGraph.CreateEdge(source, target);
                } else {
                    rowEdge = helperGraph.CreateEdge(target, source);
                }
                int weight = GetEdgeWeight(edge);
                edgeWeights.SetInt(rowEdge, weight);
                edgeMinLengths.SetInt(rowEdge, MinLayerDistance);
                return;
            }
            // Otherwise the preliminary layers orient the edge: the end in the lower layer becomes
            // first, and equal layers get a same-layer edge node.
            int sourceLayer = helperLayers.GetInt(source);
            int targetLayer = helperLayers.GetInt(target);
            if (sourceLayer < targetLayer) {
                AddEdgeNode(source, target, edge, false);
            } else if (sourceLayer != targetLayer) {
                AddEdgeNode(target, source, edge, false);
            } else {
                AddEdgeNode(source, target, edge, true);
            }
        }

        /// <summary>
        /// Weight from the EdgeWeightsDpKey provider, with negative values clamped to 0; 1 when no
        /// weights are given.
        /// </summary>
        private int GetEdgeWeight(Edge edge) {
            if (edgeWeightProvider != null) {
                return Math.Max(0, edgeWeightProvider.GetInt(edge));
            }
            return 1;
        }

        /// <summary>
        /// Creates an edge node with an edge to each end. The edge to first carries heavyWeight and
        /// minimum length 0, pulling the edge node toward first's rank. The edge to second needs
        /// MinLayerDistance and carries the graph edge's weight. In sameLayer mode both edges are
        /// heavy with length 0, pulling both ends together.
        /// </summary>
        private void AddEdgeNode(Node first, Node second, Edge edge, bool sameLayer) {
            Node edgeNode = helperGraph.CreateNode();
            edgeNodes.Add(edgeNode);
            dummyEdgeMap.Set(edgeNode, edge);
            Edge firstEdge = helperGraph.CreateEdge(edgeNode, first);
            edgeWeights.SetInt(firstEdge, heavyWeight);
            edgeMinLengths.SetInt(firstEdge, 0);
            Edge secondEdge = helperGraph.CreateEdge(edgeNode, second);
            int weight = GetEdgeWeight(edge);
            edgeWeights.SetInt(secondEdge, sameLayer ? heavyWeight : weight);
            edgeMinLengths.SetInt(secondEdge, sameLayer ? 0 : MinLayerDistance);
        }

        /// <summary>
        /// Gives every helper node a preliminary layer in helperLayers and sorts the graph edges
        /// that touch incremental nodes into same-component and inter-component lists.
        /// </summary>
        private void BuildComponentGraph(Graph g, IDataAccessor incrementalNodes) {
            helperLayers = helperGraph.CreateNodeMap();
            interComponentEdges = new EdgeList();
            sameComponentEdges = new EdgeList();
            EdgeList reversedEdges = new EdgeList();
            EdgeList addedEdges = new EdgeList();
            GraphHider hider = new GraphHider(helperGraph);
            // Boundary edges are hidden while components are labelled, so groups linked only
            // through top or bottom count as separate components.
            if (topNode != null) {
                hider.HideEdges(topNode.CreateEdgeCursor());
            }
            if (bottomNode != null) {
                hider.HideEdges(bottomNode.CreateEdgeCursor());
            }
            INodeMap componentIds = helperGraph.CreateNodeMap();
            ConnectivityAlgorithms.LabelComponents(helperGraph, componentIds);
            IEdgeMap costs = MapFactory.CreateHashedEdgeMap();
            // Skeleton edges cost g.EdgeCount + 1, which is more than all added edges together
            // (each costs 1, and there are at most g.EdgeCount). So in BreakCycles, a cycle
            // holding an added edge loses that edge before a skeleton edge's cost can reach 0.
            int skeletonCost = g.EdgeCount + 1;
            IEdgeCursor ec = helperGraph.CreateEdgeCursor();
            while (ec.Ok) {
                Edge edge = ec.Edge;
                costs.SetInt(edge, skeletonCost);
                ec.Next();
            }
            IEdgeMap originalEdges = MapFactory.CreateHashedEdgeMap();
            helperGraph.AddDataProvider(OrigEdgesDpKey, originalEdges);
            ec = g.CreateEdgeCursor();
            while (ec.Ok) {
                Edge edge = ec.Edge;
                // Only edges touching an incremental node are modelled; edges among already placed
                // nodes are left out.
                if (incrementalNodes.GetBool(edge.Source) || incrementalNodes.GetBool(edge.Target)) {
                    Node source = (Node)representatives.Get(edge.Source);
                    Node target = (Node)representatives.Get(edge.Target);
                    if (source != target) {
                        // Component labels were computed before these edges were added, so the
                        // same/inter split reflects the constraint skeleton alone.
                        int sourceComponent = componentIds.GetInt(source);
                        int targetComponent = componentIds.GetInt(target);
                        Edge helperEdge = helperGraph.CreateEdge(source, target);
                        originalEdges.Set(helperEdge, edge);
                        costs.SetInt(helperEdge, 1);
                        addedEdges.Add(helperEdge);
                        if (sourceComponent == targetComponent) {
                            sameComponentEdges.Add(edge);
                        } else {
                            interComponentEdges.Add(edge);
                        }
                    }
                }
                ec.Next();
            }
            BreakCycles(helperGraph, costs);
            NodeList[] components = ConnectivityAlgorithms.ConnectedComponents(helperGraph);
            // Linking topNode to the first node of every component connects the whole helper graph
            // under one root; topNode forms its own component and is skipped to avoid a self-loop.
            for (int c = 0; c < components.Length; c++) {
                Node first = components[c].FirstNode();
                if (first != topNode) {
                    helperGraph.CreateEdge(topNode, first);
                }
            }
            // ApplyGivenLayers fills helperLayers, returns the highest layer and lists edges in
            // reversedEdges; those edges are reversed again right after.
            LayerAssigner assigner = new LayerAssigner(coreLayerer);
            int maxLayer = assigner.ApplyGivenLayers(helperGraph, helperLayers, reversedEdges);
            helperGraph.RemoveDataProvider(OrigEdgesDpKey);
            ec = reversedEdges.Edges();
            while (ec.Ok) {
                helperGraph.ReverseEdge(ec.Edge);
                ec.Next();
            }
            // The added edges served only the layer assignment and are removed now; Contains skips
            // those that BreakCycles already took out.
            ec = addedEdges.Edges();
            while (ec.Ok) {
                Edge edge = ec.Edge;
                if (helperGraph.Contains(edge)) {
                    helperGraph.RemoveEdge(edge);
                }
                ec.Next();
            }
            hider.UnhideAll();
            // The boundaries sit just outside the assigned range: top at -1 and bottom at maxLayer
            // + 1.
            if (topNode != null) {
                helperLayers.SetInt(topNode, -1);
            }
            if (bottomNode != null) {
                helperLayers.SetInt(bottomNode, maxLayer + 1);
            }
            helperGraph.DisposeNodeMap(componentIds);
        }

        /// <summary>
        /// Ranks each connected component of helperGraph separately with network simplex and copies
        /// every helper node's rank to its members, except ignored ones. It then normalizes those
        /// ranks into layering and returns the layer count.
        /// </summary>
        private int SolveLayers(LayoutGraph g, INodeMap layering, INodeMap ignoredNodes) {
            INodeMap ranks = helperGraph.CreateNodeMap();
            INodeMap layerMap = g.CreateNodeMap();
            INodeMap componentIds = helperGraph.CreateNodeMap();
            int componentCount = ConnectivityAlgorithms.LabelComponents(helperGraph, componentIds);
            // Each round runs Simplex after RemoveNodesOutsidePartition for that component;
            // FlushPendingCells is called once after all rounds.
            PartitionedGraphRemover remover = new PartitionedGraphRemover(helperGraph, componentIds);
            int component = 0;
            while (component < componentCount) {
                remover.RemoveNodesOutsidePartition(component);
                NetworkSimplexRanking.Simplex(helperGraph, ranks, edgeWeights, edgeMinLengths);
                INodeCursor nc = helperGraph.CreateNodeCursor();
                while (nc.Ok) {
                    Node helperNode = nc.Node;
                    int rank = ranks.GetInt(helperNode);
                    NodeList members = (NodeList)groupMembers.Get(helperNode);
                    if (members != null) {
                        INodeCursor mc = members.Nodes();
                        while (mc.Ok) {
                            Node member = mc.Node;
                            if (ignoredNodes == null || !ignoredNodes.GetBool(member)) {
                                layerMap.SetInt(member, rank);
                            }
                            mc.Next();
                        }
                    }
                    nc.Next();
                }
                component++;
            }
            int layerCount = new GivenLayersLayerer().AssignNormalizedLayers(g, layerMap, layering);
            g.DisposeNodeMap(layerMap);
            helperGraph.DisposeNodeMap(ranks);
            helperGraph.DisposeNodeMap(componentIds);
            remover.FlushPendingCells();
            return layerCount;
        }

        /// <summary>
        /// Runs the core layerer component by component, wrapping it in a ComponentwiseLayerer
        /// unless it already is one, and returns the resulting layer count.
        /// </summary>
        private int LayerWithCoreLayerer(LayoutGraph g, ILayerList layers, IItemDataProvider ldp) {
            if (coreLayerer is ComponentwiseLayerer) {
                coreLayerer.AssignLayers(g, layers, ldp);
                return layers.Size();
            }
            new ComponentwiseLayerer(coreLayerer).AssignLayers(g, layers, ldp);
            return layers.Size();
        }

        /// <summary>
        /// Checks that the constraints present in the graph contain no cycles.
        /// </summary>
        protected virtual void CheckCircularConstraints() {
            // Throws ArgumentException when the helper graph fails the IsForest check.
            if (!GraphPredicates.IsForest(helperGraph)) {
                throw new System.ArgumentException("Circular constraints detected");
            }
        }

        /// <summary>
        /// A partition grid alone counts as a constraint; otherwise any node whose id has a
        /// constraint list in the memento counts. Needs constraintsMemento to be set first.
        /// </summary>
        private bool HasConstraints(LayoutGraph g) {
            if (PartitionGrid.GetPartitionGrid(g) != null) {
                return true;
            }
            if (constraintsMemento == null) {
                return false;
            }
            IDataAccessor nodeIds = g.GetDataProvider(LayouterKeys.NodeIdDpKey);
            INodeCursor nc = g.CreateNodeCursor();
            while (nc.Ok) {
                Node node = nc.Node;
                object id;
                if (nodeIds != null && nodeIds.Get(node) != null) {
                    id = nodeIds.Get(node);
                } else {
                    id = node;
                }
                DoublyLinkedList constraints = (DoublyLinkedList)constraintsMemento.Get(id);
                if (constraints != null) {
                    return true;
                }
                nc.Next();
            }
            return false;
        }

        /// <summary>
        /// True when a directed path runs from either node to the other in helperGraph; merging two
        /// such nodes would turn that path into a cycle.
        /// </summary>
        private bool AreConnected(Node first, Node second) {
            EdgeList path = GraphPaths.FindPath(helperGraph, first, second, true);
            if (path != null && !path.Empty) {
                return true;
            }
            path = GraphPaths.FindPath(helperGraph, second, first, true);
            if (path == null) {
                return false;
            }
            return !path.Empty;
        }

        /// <summary>
        /// Builds the helper skeleton: boundary nodes for top, bottom and each partition row, edges
        /// holding each node between its row's boundaries, top and bottom placement, order
        /// constraints as weighted edges, and same-layer constraints as node merges.
        /// </summary>
        private void CreateConstraintGraph(LayoutGraph g) {
            IDataAccessor nodeIds = g.GetDataProvider(LayouterKeys.NodeIdDpKey);
            topNode = helperGraph.CreateNode();
            groupMembers.Set(topNode, new NodeList());
            bottomNode = helperGraph.CreateNode();
            groupMembers.Set(bottomNode, new NodeList());
            layerEdges = new ObjectList();
            PartitionGrid grid = PartitionGrid.GetPartitionGrid(g);
            rowNodes = null;
            int rowCount;
            // Without a grid of at least two rows, top and bottom bound the only row and are
            // joined by a free edge of length 0 and weight 0.
            if (grid == null || grid.Rows.Count <= 1) {
                rowNodes = new Node[2];
                rowNodes[0] = topNode;
                rowNodes[1] = bottomNode;
                Edge edge = helperGraph.CreateEdge(rowNodes[0], rowNodes[1]);
                layerEdges.Add(edge);
                edgeMinLengths.SetInt(edge, 0);
                edgeWeights.SetInt(edge, 0);
                rowCount = 1;
            } else {
                rowCount = grid.Rows.Count;
                rowNodes = new Node[rowCount + 1];
                rowNodes[0] = topNode;
                rowNodes[rowCount] = bottomNode;
                // Row boundary edges have weight 0, so they bound ranks without pulling. Inner
                // boundaries are 2 apart and the outer two only 1, since top and bottom may share
                // a rank with the first and last row's nodes.
                for (int row = 1; row < rowCount; row++) {
                    rowNodes[row] = helperGraph.CreateNode();
                    Edge rowEdge = helperGraph.CreateEdge(rowNodes[row - 1], rowNodes[row]);
                    if (row != 1) {
                        edgeMinLengths.SetInt(rowEdge, 2);
                    } else {
                        edgeMinLengths.SetInt(rowEdge, 1);
                    }
                    edgeWeights.SetInt(rowEdge, 0);
                }
                Edge lastEdge = helperGraph.CreateEdge(rowNodes[rowCount - 1], rowNodes[rowCount]);
                edgeMinLengths.SetInt(lastEdge, 1);
                edgeWeights.SetInt(lastEdge, 0);
            }
            DoublyLinkedList sameLayerEntries = new DoublyLinkedList();
            DoublyLinkedList orderEntries = new DoublyLinkedList();
            IDataAccessor cells = g.GetDataProvider(PartitionGrid.PartitionCellDpKey);
            INodeCursor nc = g.CreateNodeCursor();
            while (nc.Ok) {
                Node node = nc.Node;
                Node representative = GetRepresentative(node);
                SpanningCell cell = null;
                if (cells != null && cells.Get(node) != null) {
                    cell = (SpanningCell)cells.Get(node);
                    // A node in a non-spanning cell must lie strictly between its row's
                    // boundaries, except that length 0 is used against top and bottom; those
                    // zero-length edges become layer edges. Nodes in spanning cells get no row
                    // edges.
                    if (!cell.IsSpanning) {
                        LayerRow row = cell.Row;
                        if (row != null && row.Index >= 0) {
                            Edge edge = helperGraph.CreateEdge(rowNodes[row.Index], representative);
                            int minLength;
                            if (row.Index != 0) {
                                minLength = 1;
                            } else {
                                minLength = 0;
                                layerEdges.Add(edge);
                            }
                            edgeMinLengths.SetInt(edge, minLength);
                            edgeWeights.SetInt(edge, 0);
                            edge = helperGraph.CreateEdge(representative, rowNodes[row.Index + 1]);
                            if (row.Index != rowNodes.Length - 2) {
                                minLength = 1;
                            } else {
                                minLength = 0;
                                layerEdges.Add(edge);
                            }
                            edgeMinLengths.SetInt(edge, minLength);
                            edgeWeights.SetInt(edge, 0);
                        }
                    }
                } else {
                    // A node outside any cell only has to lie between top and bottom.
                    Edge edge = helperGraph.CreateEdge(topNode, representative);
                    edgeMinLengths.SetInt(edge, 0);
                    edgeWeights.SetInt(edge, 0);
                    layerEdges.Add(edge);
                    edge = helperGraph.CreateEdge(representative, bottomNode);
                    edgeMinLengths.SetInt(edge, 0);
                    edgeWeights.SetInt(edge, 0);
                    layerEdges.Add(edge);
                }
                ConstraintLayerer.PlacementConstraint topConstraint = null;
                ConstraintLayerer.PlacementConstraint bottomConstraint = null;
                object id;
                if (nodeIds != null && nodeIds.Get(node) != null) {
                    id = nodeIds.Get(node);
                } else {
                    id = node;
                }
                if (constraintsMemento != null) {
                    DoublyLinkedList constraints = (DoublyLinkedList)constraintsMemento.Get(id);
                    if (constraints != null) {
                        ICursor cursor = constraints.Cursor();
                        while (cursor.Ok) {
                            ConstraintLayerer.PlacementConstraint constraint = cursor.Current as ConstraintLayerer.PlacementConstraint;
                            if (constraint != null) {
                                Node reference = (Node)idToNode.Get(constraint.ReferenceId);
                                // Kinds 2 and -2 keep the highest-priority top and bottom
                                // constraint that the node's row permits. Kind 0 is kept only when
                                // both nodes share a row or either one lacks a cell. Kinds 1 and
                                // -1 are kept only when the rows agree, and each adds its weight
                                // to heavyWeight.
                                switch (constraint.Kind) {
                                    case 2:
                                        if (cell == null || cell.Row.Index == 0) {
                                            if (topConstraint == null || topConstraint.Priority < constraint.Priority) {
                                                topConstraint = constraint;
                                            }
                                        }
                                        break;
                                    case 0: {
                                        SpanningCell referenceCell = cells != null ? (SpanningCell)cells.Get(reference) : null;
                                        if (cell == null || referenceCell == null || cell.Row == referenceCell.Row) {
                                            sameLayerEntries.Add(new ConstraintEntry(node, constraint));
                                        }
                                        break;
                                    }
                                    case -2:
                                        if (cell == null || cell.Row.Index == rowCount - 1) {
                                            if (bottomConstraint == null || bottomConstraint.Priority < constraint.Priority) {
                                                bottomConstraint = constraint;
                                            }
                                        }
                                        break;
                                    case 1: {
                                        SpanningCell referenceCell = cells != null ? (SpanningCell)cells.Get(reference) : null;
                                        // Order constraints against the row order are dropped,
                                        // as each would close a cycle with the row edges.
                                        if (cell == null || referenceCell == null || cell.Row.Index >= referenceCell.Row.Index) {
                                            orderEntries.Add(new ConstraintEntry(node, constraint));
                                            heavyWeight += constraint.Weight;
                                        }
                                        break;
                                    }
                                    case -1: {
                                        SpanningCell referenceCell = cells != null ? (SpanningCell)cells.Get(reference) : null;
                                        if (cell == null || referenceCell == null || cell.Row.Index <= referenceCell.Row.Index) {
                                            orderEntries.Add(new ConstraintEntry(node, constraint));
                                            heavyWeight += constraint.Weight;
                                        }
                                        break;
                                    }
                                }
                            }
                            cursor.Next();
                        }
                        // With both a top and a bottom constraint, the higher priority wins and a
                        // tie goes to bottom. The representative's members then join that boundary
                        // group, and the representative is removed along with its edges.
                        Node target = null;
                        if (topConstraint != null && bottomConstraint != null) {
                            if (topConstraint.Priority <= bottomConstraint.Priority) {
                                target = bottomNode;
                            } else {
                                target = topNode;
                            }
                        } else if (topConstraint != null) {
                            target = topNode;
                        } else if (bottomConstraint != null) {
                            target = bottomNode;
                        }
                        if (target != null) {
                            NodeList members = (NodeList)groupMembers.Get(representative);
                            if (members != null) {
                                MoveMembers(members, target);
                            }
                            helperGraph.RemoveNode(representative);
                        }
                    }
                }
                nc.Next();
            }
            // Order constraints become edges of length 2 × MinDistance carrying their own weight.
            // Kind -1 points from the node's group to the reference's group, and kind 1 points the
            // other way; unknown references and pairs already in one group are skipped.
            if (!orderEntries.Empty) {
                IEdgeMap priorities = MapFactory.CreateHashedEdgeMap();
                int maxPriority = 1;
                ICursor cursor = orderEntries.Cursor();
                while (cursor.Ok) {
                    ConstraintEntry entry = (ConstraintEntry)cursor.Current;
                    Node source = GetRepresentative(entry.ConstrainedNode);
                    Node reference = (Node)idToNode.Get(entry.Constraint.ReferenceId);
                    Node target = GetRepresentative(reference);
                    Edge edge = null;
                    if (source != target && target != null) {
                        if (entry.GetKind() == -1) {
                            edge = helperGraph.CreateEdge(source, target);
                        } else if (entry.GetKind() == 1) {
                            edge = helperGraph.CreateEdge(target, source);
                        }
                        if (edge != null) {
                            priorities.SetInt(edge, entry.GetPriority());
                            maxPriority = Math.Max(maxPriority, entry.GetPriority());
                            edgeMinLengths.SetInt(edge, entry.Constraint.MinDistance * 2);
                            edgeWeights.SetInt(edge, entry.Constraint.Weight);
                        }
                    }
                    cursor.Next();
                }
                // Every edge without a priority, skeleton included, gets the highest priority
                // times (edge count + 1), far above any constraint edge's cost in BreakCycles.
                // Example: highest priority 3 and 20 edges give 63.
                maxPriority *= helperGraph.EdgeCount + 1;
                IEdgeCursor ec = helperGraph.CreateEdgeCursor();
                while (ec.Ok) {
                    Edge edge = ec.Edge;
                    if (priorities.GetInt(edge) == 0) {
                        priorities.SetInt(edge, maxPriority);
                    }
                    ec.Next();
                }
                BreakCycles(helperGraph, priorities);
            }
            // Same-layer constraints merge groups, highest priority first. The reference's group
            // is folded into the constrained node's group unless a directed path joins them, which
            // also rules out a direct edge that would become a self-loop.
            if (!sameLayerEntries.Empty) {
                sameLayerEntries.Sort(new PriorityComparer());
                ICursor cursor = sameLayerEntries.Cursor();
                while (cursor.Ok) {
                    ConstraintEntry entry = (ConstraintEntry)cursor.Current;
                    Node kept = GetRepresentative(entry.ConstrainedNode);
                    Node reference = (Node)idToNode.Get(entry.Constraint.ReferenceId);
                    Node merged = GetRepresentative(reference);
                    if (kept != merged && merged != null && !AreConnected(kept, merged)) {
                        EdgeList outEdges = new EdgeList(merged.CreateOutEdgeCursor());
                        IEdgeCursor ec = outEdges.Edges();
                        while (ec.Ok) {
                            Edge edge = ec.Edge;
                            helperGraph.ChangeEdge(edge, kept, edge.Target);
                            ec.Next();
                        }
                        EdgeList inEdges = new EdgeList(merged.CreateInEdgeCursor());
                        ec = inEdges.Edges();
                        while (ec.Ok) {
                            Edge edge = ec.Edge;
                            helperGraph.ChangeEdge(edge, edge.Source, kept);
                            ec.Next();
                        }
                        NodeList members = (NodeList)groupMembers.Get(merged);
                        if (members != null) {
                            MoveMembers(members, kept);
                        }
                        // If a boundary node is folded in, the surviving node takes over its role.
                        if (merged == bottomNode) {
                            bottomNode = kept;
                        }
                        if (merged == topNode) {
                            topNode = kept;
                        }
                        helperGraph.RemoveNode(merged);
                    }
                    cursor.Next();
                }
            }
        }

        /// <summary>
        /// Appends members to the target's group and points each member's representative at the
        /// target; the source list is left as it is, and the target must already have a group list.
        /// </summary>
        private void MoveMembers(NodeList members, Node target) {
            NodeList targetMembers = (NodeList)groupMembers.Get(target);
            INodeCursor nc = members.Nodes();
            while (nc.Ok) {
                Node member = nc.Node;
                targetMembers.Add(member);
                representatives.Set(member, target);
                nc.Next();
            }
        }

        /// <summary>
        /// Returns the node's helper node, creating a singleton group on first use; a null node
        /// gives null, which callers use to skip unknown references.
        /// </summary>
        private Node GetRepresentative(Node node) {
            if (node == null) {
                return null;
            }
            Node representative = (Node)representatives.Get(node);
            if (representative == null) {
                representative = helperGraph.CreateNode();
                representatives.Set(node, representative);
                NodeList members = new NodeList();
                members.Add(node);
                groupMembers.Set(representative, members);
            }
            return representative;
        }

        /// <summary>
        /// Orders constraint entries by descending priority.
        /// </summary>
        internal sealed class PriorityComparer : System.Collections.IComparer {
            public int Compare(object o1, object o2) {
                ConstraintEntry first = (ConstraintEntry)o1;
                ConstraintEntry second = (ConstraintEntry)o2;
                if (first.GetPriority() > second.GetPriority()) {
                    return -1;
                }
                if (first.GetPriority() < second.GetPriority()) {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Orders objects by descending int value read from the accessor.
        /// </summary>
        internal sealed class DistanceComparer : System.Collections.IComparer {
            private IDataAccessor distances;

            internal DistanceComparer(IDataAccessor distances) {
                this.distances = distances;
            }

            public int Compare(object o1, object o2) {
                int first = distances.GetInt(o1);
                int second = distances.GetInt(o2);
                if (first > second) {
                    return -1;
                }
                if (first < second) {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Pairs a constrained node with one of its placement constraints, so the pair can be
        /// sorted and resolved later.
        /// </summary>
        internal class ConstraintEntry {
            internal Node ConstrainedNode;
            internal ConstraintLayerer.PlacementConstraint Constraint;

            internal ConstraintEntry(Node constrainedNode, ConstraintLayerer.PlacementConstraint constraint) {
                ConstrainedNode = constrainedNode;
                Constraint = constraint;
            }

            internal virtual sbyte GetKind() {
                return Constraint.Kind;
            }

            internal virtual int GetPriority() {
                return Constraint.Priority;
            }
        }
    }
}
