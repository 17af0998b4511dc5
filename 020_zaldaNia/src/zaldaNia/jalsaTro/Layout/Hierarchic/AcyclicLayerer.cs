/*
 * Assigns the nodes of a layout graph to layers, one connected component at a time, by hiding all
 * other components, making the visible part acyclic and ranking it with network simplex. The
 * result is the largest layer count returned for any component. Cycles are broken either by
 * reversing depth-first back edges or, with WeightedCycleRemoval on, by a greedy weighted choice
 * over merged parallel edges. Every reversed edge is appended to the caller's list. The weight
 * accessor stored by ApplyGivenLayers is read later by the layering methods.
 */
using System;
using System.Collections;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    /// <summary>
    /// A layerer that makes the graph acyclic, optionally by weighted cycle removal, and then assigns
    /// the layers of each connected component.
    /// </summary>
    public class AcyclicLayerer : ILayerCrossingCounter, IIncrementalLayerer {

        /// <summary>
        /// Tolerance below which the remaining weight of an edge counts as used up during weighted
        /// cycle removal, absorbing floating point residue after repeated subtraction.
        /// </summary>
        private const double Epsilon = 0.001;
        /// <summary>
        /// Time limit handed to the network simplex ranking; long.MaxValue leaves it unlimited.
        /// </summary>
        private long maximalDuration = long.MaxValue;
        /// <summary>
        /// Edge weight accessor replaced by every ApplyGivenLayers call and read by
        /// AssignSimplexLayers, AssignLongestPathLayers and AssignBalancedLayers, so those need an
        /// ApplyGivenLayers call first.
        /// </summary>
        protected IDataAccessor weight;
        /// <summary>
        /// Data provider key looked up on the graph by the three-argument ApplyGivenLayers; when
        /// null, the weight accessor is null.
        /// </summary>
        protected Object key;
        private bool weightedCycleRemoval = false;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AcyclicLayerer() : this(null) {
        }

        /// <summary>
        /// Creates a new instance that reads the edge weights from the data provider registered under the given key.
        /// </summary>
        /// <param name="k"></param>
        public AcyclicLayerer(Object k) {
            maximalDuration = long.MaxValue;
            key = k;
        }

        /// <summary>
        /// Gets/sets if weighted cycle removal is used.
        /// </summary>
        public virtual bool WeightedCycleRemoval {
            get { return weightedCycleRemoval; }
            set { weightedCycleRemoval = value; }
        }

        /// <summary>
        /// Gets/sets the maximal duration for the internal computations.
        /// </summary>
        public virtual long MaximalDuration {
            get { return maximalDuration; }
            set { maximalDuration = value; }
        }

        /// <summary>
        /// assigns the nodes to layers
        /// </summary>
        /// <param name="g">the graph</param>
        /// <param name="layer">the node layer map</param>
        /// <param name="reversedEdges">the list where the reversed edges are stored</param>
        /// <returns>the number of layers</returns>
        public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges) {
            if (key != null) {
                return ApplyGivenLayers(g, layer, reversedEdges, g.GetDataProvider(key));
            } else {
                return ApplyGivenLayers(g, layer, reversedEdges, null);
            }
        }

        /// <summary>
        /// assigns the nodes to layers
        /// </summary>
        /// <param name="g">the graph</param>
        /// <param name="layer">the node layer map</param>
        /// <param name="reversedEdges">the list where the reversed edges are stored</param>
        /// <param name="w">the provider containg the edge weights</param>
        /// <returns>the number of layers</returns>
        public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges, IDataAccessor w) {
            this.weight = w;

            // The property is read once here so the same decision drives both allocating and
            // disposing the two scratch maps.
            bool weightedCycleRemoval = WeightedCycleRemoval;

            INodeMap parallelEdges = null;
            IEdgeMap weightSums = null;
            if (weightedCycleRemoval) {
                // Both maps are created once and reused by every component pass; components share
                // no nodes, so entries from earlier passes do not collide with later ones.
                parallelEdges = g.CreateNodeMap();
                weightSums = g.CreateEdgeMap();
            }

            INodeMap component = g.CreateNodeMap();
            // Each node is labelled with a component index from 0 to componentCount - 1, which the
            // loop below walks through.
            int componentCount = ConnectivityAlgorithms.LabelComponents(g, component);
            PartitionedGraphRemover remover = new PartitionedGraphRemover(g, component);

            int layers = 0;

            for (int i = 0; i < componentCount; i++) {
                // Only the nodes of component i stay visible, so cycle removal and ranking see one
                // component at a time.
                remover.RemoveNodesOutsidePartition(i);
                Logger.Log(this, "Make acyclic");
                makeAcyclic(g, reversedEdges, parallelEdges, weightSums);
                Logger.Log(this, "Assign layers");
                // Only the maximum is kept, e.g. components needing 3 and 5 layers give 5.
                layers = Math.Max(layers, AssignSimplexLayers(g, layer));
                Logger.Log(this, "done");
            }

            remover.FlushPendingCells();
            g.DisposeNodeMap(component);
            if (weightedCycleRemoval) {
                g.DisposeEdgeMap(weightSums);
                g.DisposeNodeMap(parallelEdges);
            }

            return layers;
        }

        void makeAcyclic(LayoutGraph graph, EdgeList reversedEdges, INodeMap parallelEdges, IEdgeMap weightSums) {
            if (WeightedCycleRemoval) {
                greedyFeedbackArcSet(graph, reversedEdges, parallelEdges, weightSums);
                return;
            }
            MakeAcyclic(graph, reversedEdges);
        }

        /// <summary>
        /// Orients the edges of the graph in a way it contains no cycles, reversing cheap edges first.
        /// </summary>
        /// <param name="graph">the graph</param>
        /// <param name="reversedEdges">the list where the reversed edges are stored</param>
        private void greedyFeedbackArcSet(LayoutGraph graph, EdgeList reversedEdges, INodeMap parallelEdges, IEdgeMap weightSums) {
            // With fewer than two edges or nodes, nothing is reversed.
            if (graph.EdgeCount < 2 || graph.NodeCount < 2) {
                return;
            }

            // merge parallel edges into one representative and hide self loops
            GraphHider hider = new GraphHider(graph);
            // Out-edges of one source are visited together, so a representative stored for a
            // target whose source differs belongs to an earlier node and is replaced. The first
            // edge u->v becomes the representative and later u->v edges add their weight to it and
            // are hidden. With GetEdgeWeight at 1, three parallel edges give a sum of 3. Edges in
            // opposite directions have different targets and stay separate.
            for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
                Node node = nc.Node;
                for (IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
                    Edge edge = ec.Edge;
                    if (edge.SelfLoop) {
                        hider.HideEdge(edge);
                        continue;
                    }
                    Edge representative = (Edge) parallelEdges.Get(edge.Target);
                    if (representative == null || representative.Source != node) {
                        parallelEdges.Set(edge.Target, edge);
                        weightSums.SetDouble(edge, GetEdgeWeight(edge));
                    } else {
                        double sum = weightSums.GetDouble(representative);
                        weightSums.SetDouble(representative, sum + GetEdgeWeight(edge));
                        // A hidden duplicate stores its representative instead of a weight, so the
                        // reversal loop below can follow it to the representative's decision.
                        weightSums.Set(edge, representative);
                        hider.HideEdge(edge);
                    }
                }
            }

            NodeSet cycleEdges = new NodeSet();
            // The count covers only edges still visible after self loops and duplicates were
            // hidden.
            if (graph.EdgeCount <= 500) {
                selectFeedbackEdges(graph, new SetBackedEdgeMap(cycleEdges), weightSums);
            } else {
                CycleEdgeFinder.SelectCostCycleEdges(graph, new SetBackedEdgeMap(cycleEdges), weightSums);
            }
            // Everything is unhidden before reversing, so hidden duplicates are reversed together
            // with their representative.
            hider.UnhideAll();

            for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                Edge edge = ec.Edge;
                if (cycleEdges.Contains(edge) || cycleEdges.Contains(weightSums.Get(edge))) {
                    graph.ReverseEdge(edge);
                    reversedEdges.Add(edge);
                }
            }
        }

        private static void selectFeedbackEdges(Graph graph, IEdgeMap cycleEdges, IDataAccessor weights) {
            // If the graph is a forest, no edge is marked.
            if (GraphPredicates.IsForest(graph)) {
                return;
            }
            GraphHider hider = new GraphHider(graph);
            IEdgeMap remaining = MapFactory.CreateHashedEdgeMap();
            for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                Edge edge = ec.Edge;
                remaining.SetDouble(edge, weights.GetDouble(edge));
                cycleEdges.SetBool(edge, false);
                // Self loops are hidden and marked up front so the cycle search below never
                // returns them.
                if (edge.SelfLoop) {
                    hider.HideEdge(edge);
                    cycleEdges.SetBool(edge, true);
                }
            }

            EdgeList removed = new EdgeList();
            EdgeList cycle;
            // Each round takes one cycle and subtracts its smallest remaining weight from each of
            // its edges; at least that edge drops below Epsilon and is hidden, so every round
            // removes an edge and the loop ends. Example: weights 3, 1, 2 leave 2, 0, 1 and only
            // the second edge is hidden.
            while (!(cycle = CycleEdgeFinder.CollectDfsEdges(graph, true)).Empty) {
                double min = double.MaxValue;
                for (IEdgeCursor ec = cycle.Edges(); ec.Ok; ec.Next()) {
                    double value = remaining.GetDouble(ec.Edge);
                    if (value < min) {
                        min = value;
                    }
                }
                for (IEdgeCursor ec = cycle.Edges(); ec.Ok; ec.Next()) {
                    Edge edge = ec.Edge;
                    double rest = remaining.GetDouble(edge) - min;
                    remaining.SetDouble(edge, rest);
                    if (rest < Epsilon) {
                        hider.HideEdge(edge);
                        removed.Add(edge);
                    }
                }
            }

            // put back the edges that do not close a cycle
            removed.Sort(new DescendingWeightComparer(weights));
            for (IEdgeCursor ec = removed.Edges(); ec.Ok; ec.Next()) {
                Edge edge = ec.Edge;
                hider.RestoreEdge(edge);
                if (!GraphPredicates.IsForest(graph)) {
                    hider.HideEdge(edge);
                    cycleEdges.SetBool(edge, true);
                }
            }
            hider.UnhideAll();
        }

        /// <summary>
        /// Weight used when merging parallel edges; with the value 1 a representative's sum equals
        /// the number of edges it stands for.
        /// </summary>
        protected virtual double GetEdgeWeight(Edge edge) {
            return 1d;
        }

        [Obsolete("Use")]
        public virtual int ApplyGivenLayers(Graph g, INodeMap layer, EdgeList reversedEdges, IDataAccessor w) {
            this.weight = w;
            Logger.Log(this, "Make acyclic");
            MakeAcyclic(g, reversedEdges);
            Logger.Log(this, "Assign layers");
            int layers = AssignSimplexLayers(g, layer);
            Logger.Log(this, "done");
            return layers;
        }

        public virtual void MakeAcyclic(LayoutGraph g, EdgeList reversedEdges) {
            // The cast selects the Graph overload; without it this call would resolve to this
            // method again and recurse without end.
            MakeAcyclic((Graph) g, reversedEdges);
        }

        /// <summary>
        /// Reverses the back edges of the graph so that it contains no cycles.
        /// </summary>
        /// <param name="g">the graph</param>
        /// <param name="reversedEdges">the list where the reversed edges are stored</param>
        public virtual void MakeAcyclic(Graph g, EdgeList reversedEdges) {
            // Index-based map sized by the edge count, with all entries starting false.
            IEdgeMap backEdges = MapFactory.CreateIndexEdgeMap(new bool[g.E]);
            CycleEdgeFinder.MarkBackEdges(g, backEdges);
            for (IEdgeCursor ec = g.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                Edge edge = ec.Edge;
                if (backEdges.GetBool(edge)) {
                    g.ReverseEdge(edge);
                    reversedEdges.Add(edge);
                }
            }
        }

        /// <summary>
        /// Assigns the layers using the network simplex ranking.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public virtual int AssignSimplexLayers(Graph g, INodeMap layer) {
            // The weight accessor may be null when no key was given; the simplex result is
            // returned as the layer count.
            return NetworkSimplexRanking.Simplex(g, layer, weight, null, maximalDuration);
        }

        /// <summary>
        /// Starts every node at layer 0 and, in the order computed below, pushes each out-edge
        /// target to at least the source layer plus the integer edge weight read from the weight
        /// field. Example: a node at layer 2 with an edge of weight 1 raises a target at 0 to 3.
        /// mlayer records the highest layer seen when nodes are visited, and mlayer + 1 is
        /// returned.
        /// </summary>
        public virtual int AssignLongestPathLayers(Graph g, INodeMap layer) {
            NodeList reverseTopol = TopologicalSort.ComputeOrder(g);
            reverseTopol.Reverse();

            // assign layers
            for (INodeCursor nc = reverseTopol.Nodes(); nc.Ok; nc.Next()) {
                layer.SetInt(nc.Node, 0);
            }
            int mlayer = 0;
            for (INodeCursor nc = reverseTopol.Nodes(); nc.Ok; nc.Next()) {
                Node node = nc.Node;
                int l = layer.GetInt(node);
                if (l > mlayer) {
                    mlayer = l;
                }
                for (IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
                    Edge edge = ec.Edge;
                    if (l + weight.GetInt(edge) > layer.GetInt(edge.Target)) {
                        layer.SetInt(edge.Target, l + weight.GetInt(edge));
                    }
                }
            }

            return mlayer + 1;
        }

        /// <summary>
        /// Layer values must lie between 0 and maxLayer, since they index layerTable.
        /// </summary>
        protected virtual void AssignBalancedLayers(Graph g, INodeMap LayerKey, int maxLayer) {
            DoublyLinkedList[] layerTable = new DoublyLinkedList[maxLayer + 1];
            for (int i = 0; i <= maxLayer; i++) {
                layerTable[i] = new DoublyLinkedList();
            }
            for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next()) {
                layerTable[LayerKey.GetInt(nc.Node)].AddLast(nc.Node);
            }

            // push nodes towards the layers of their targets
            for (int pos = maxLayer - 1; pos >= 0; pos--) {
                DoublyLinkedList list = layerTable[pos];
                for (ICursor nodes = list.Cursor(); nodes.Ok; nodes.Next()) {
                    Node v = (Node) nodes.Current;
                    if (v.OutDegree == 0) {
                        continue;
                    }
                    int minLayer = maxLayer;
                    for (IEdgeCursor ec = v.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
                        minLayer = Math.Min(minLayer, LayerKey.GetInt(ec.Edge.Target) - weight.GetInt(ec.Edge));
                    }
                    if (minLayer > LayerKey.GetInt(v) && v.OutDegree >= v.InDegree) {
                        LayerKey.SetInt(v, minLayer);
                    }
                }
            }
        }

        /// <summary>
        /// Implements AssignLayers.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="layers"></param>
        /// <param name="ldp"></param>
        public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp) {
            // Wraps this instance in a LayererAdapter, which does the work.
            new LayererAdapter(this).AssignLayers(graph, layers, ldp);
        }

        #region internal classes

        /// <summary>
        /// Orders edges by decreasing weight: negating turns an ascending comparison around, so
        /// weights 3 and 1 compare as -3 and -1 and 3 comes first.
        /// </summary>
        private sealed class DescendingWeightComparer : IComparer {

            private readonly IDataAccessor data;

            public DescendingWeightComparer(IDataAccessor data) {
                this.data = data;
            }

            #region IComparer Members

            public int Compare(object o1, object o2) {
                return SortHelper.Compare(-data.GetDouble(o1), -data.GetDouble(o2));
            }
            #endregion
        }

        /// <summary>
        /// Presents a set as a boolean edge map: true adds, false removes and GetBool tests
        /// membership. Every other accessor throws NotSupportedException, so it only works with
        /// code that uses the boolean accessors.
        /// </summary>
        private sealed class SetBackedEdgeMap : IEdgeMap {

            private readonly ISet set;

            internal SetBackedEdgeMap(ISet set) {
                this.set = set;
            }

            public object Get(object edge) {
                throw new NotSupportedException();
            }

            public void Set(object edge, object value) {
                throw new NotSupportedException();
            }

            public void SetBool(object edge, bool value) {
                if (value) {
                    set.Add(edge);
                    return;
                }
                set.Remove(edge);
            }

            public bool GetBool(object edge) {
                return set.Contains(edge);
            }

            public void SetDouble(object edge, double value) {
                throw new NotSupportedException();
            }

            public double GetDouble(object edge) {
                throw new NotSupportedException();
            }

            public void SetInt(object edge, int value) {
                throw new NotSupportedException();
            }

            public int GetInt(object edge) {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
