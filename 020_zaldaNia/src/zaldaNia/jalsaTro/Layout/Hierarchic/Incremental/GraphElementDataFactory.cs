/*
 * Holds the pluggable stages and settings of an incremental hierarchic layouter, plus a helper
 * that picks edges to remove so a graph becomes acyclic. Each stage is created lazily on first
 * read through an overridable factory method, so a subclass can change the defaults and a caller
 * can replace a stage before it is first used. Algorithm properties live in a key/value map where
 * storing null deletes the key. The cycle helper removes low-weight edges until no cycle is left,
 * then puts back every edge whose return keeps the graph acyclic.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public partial class GraphElementDataFactory : IncrementalLayouterBase
    {
        private INodeDataAccess coreLayouter;
        private ISequenceOptimizer layerer;
        private ILayerAssignmentStage sequencer;
        private ILayerOrderingStage portAllocator;
        private IIncrementalLayerStage portConstraintOptimizer;
        private IDrawingDistanceCalculator drawingDistanceCalculator;
        private ILayeringStrategy nodePlacer;
        /// <summary>
        /// Backing store for GetAlgorithmProperty and SetAlgorithmProperty.
        /// </summary>
        private INodeMap dataMap;
        /// <summary>
        /// Starts at long.MaxValue, so the duration is unlimited until a caller sets it.
        /// </summary>
        private long maximalDuration = long.MaxValue;

        /// <summary>
        /// Turns off the parallel-edge, self-loop, component and orientation layouters that the
        /// base class offers. The label layouter comes from the overridable CreateLabelLayouter and
        /// is enabled only when that method returns an instance, so an override that returns null
        /// leaves label layout off.
        /// </summary>
        public GraphElementDataFactory()
        {
            dataMap = new DataMap();
            ParallelEdgeLayouterEnabled = false;
            SelfLoopLayouterEnabled = false;
            ComponentLayouterEnabled = false;
            OrientationLayouterEnabled = false;
            IDelegatingLayouter labelLayouter = CreateLabelLayouter();
            LabelLayouter = labelLayouter;
            if (labelLayouter != null)
            {
                LabelLayouterEnabled = true;
            }
        }

        /// <summary>
        /// Default label layouter translates node labels but does not write them back.
        /// </summary>
        protected virtual IDelegatingLayouter CreateLabelLayouter()
        {
            NodeLabelLayouter nodeLabelLayouter = new NodeLabelLayouter();
            nodeLabelLayouter.WriteBackNodeLabels = false;
            nodeLabelLayouter.TranslateNodeLabels = true;
            return nodeLabelLayouter;
        }

        protected virtual ISequenceOptimizer CreateLayerer()
        {
            return new CoreLayerer(new DefaultLayerer());
        }

        public virtual long MaximalDuration {
            get { return maximalDuration; }
            // Negative values are clamped, so setting -5 stores 0.
            set { maximalDuration = Math.Max(0, value); }
        }

        protected virtual ILayerAssignmentStage CreateSequencer()
        {
            return new TranspositionSequencer();
        }

        protected virtual IDrawingDistanceCalculator CreateDrawingDistanceCalculator()
        {
            return new LayerDistanceCalculator();
        }

        protected virtual ILayerOrderingStage CreatePortAllocator()
        {
            return new DefaultPortAllocator();
        }

        protected virtual IIncrementalLayerStage CreatePortConstraintOptimizer()
        {
            // No port constraint optimizer by default, so PortConstraintOptimizer reads as null
            // unless a subclass or caller supplies one.
            return null;
        }

        protected virtual ILayeringStrategy CreateNodePlacer()
        {
            return new IncrementalNodePlacer();
        }

        /// <summary>
        /// Created on first read from CreateLayerer. The setter rejects null, so once created this
        /// property never goes back to null and the factory is not called again.
        /// </summary>
        public virtual ISequenceOptimizer Layerer {
            get {
                if (layerer == null)
                {
                    layerer = CreateLayerer();
                }
                return layerer;
            }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                layerer = value;
            }
        }

        public virtual ILayerAssignmentStage Sequencer {
            get {
                if (sequencer == null)
                {
                    sequencer = CreateSequencer();
                }
                return sequencer;
            }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                sequencer = value;
            }
        }

        public virtual ILayeringStrategy NodePlacer {
            get {
                if (nodePlacer == null)
                {
                    nodePlacer = CreateNodePlacer();
                }
                return nodePlacer;
            }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                nodePlacer = value;
            }
        }

        public virtual ILayerOrderingStage PortAllocator {
            get {
                if (portAllocator == null)
                {
                    portAllocator = CreatePortAllocator();
                }
                return portAllocator;
            }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                portAllocator = value;
            }
        }

        /// <summary>
        /// Unlike the other stages, null may be assigned here. While the value is null, each read
        /// calls CreatePortConstraintOptimizer again.
        /// </summary>
        public virtual IIncrementalLayerStage PortConstraintOptimizer {
            get {
                if (portConstraintOptimizer == null)
                {
                    portConstraintOptimizer = CreatePortConstraintOptimizer();
                }
                return portConstraintOptimizer;
            }
            set { portConstraintOptimizer = value; }
        }

        public virtual IDrawingDistanceCalculator DrawingDistanceCalculator {
            get {
                if (drawingDistanceCalculator == null)
                {
                    drawingDistanceCalculator = CreateDrawingDistanceCalculator();
                }
                return drawingDistanceCalculator;
            }
            set {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                drawingDistanceCalculator = value;
            }
        }

        /// <summary>
        /// Accepts any graph.
        /// </summary>
        public override bool CanLayoutCore(LayoutGraph graph)
        {
            return true;
        }

        public virtual object GetAlgorithmProperty(object key)
        {
            return dataMap.Get(key);
        }
    
        /// <summary>
        /// A null value removes the key instead of storing null, so a later GetAlgorithmProperty
        /// returns whatever dataMap.Get gives for a missing key.
        /// </summary>
        public virtual void SetAlgorithmProperty(object key, object value)
        {
            if (value == null)
            {
                dataMap.Remove(key);
            }
            else
            {
                dataMap.Put(key, value);
            }
        }

        /// <summary>
        /// Removes edges from the graph and returns those that must stay removed for it to be
        /// acyclic; the returned edges remain removed from the graph when the method ends. Edge
        /// weights come from the critical-edge data provider, or 1 for every edge when none is
        /// registered, so edges with higher values are kept longer.
        /// </summary>
        private static EdgeList FindCycleBreakingEdges(MirrorGraph graph)
        {
            if (GraphChecker.IsAcyclic(graph))
                return new EdgeList();
            IDataMapReader criticalEdges = graph.GetDataProvider(CriticalEdgeKeys.CriticalEdgeDpKey);
            if (criticalEdges == null)
            {
                criticalEdges = DataProviders.CreateConstantDataProvider(1);
            }
            // Working copy of the weights, so reducing them does not change the provider's values.
            IEdgeMap weights = Maps.CreateHashedEdgeMap();
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                weights.SetInt(edge, criticalEdges.GetInt(edge));
                edgeCursor.Next();
            }
            EdgeList cycle;
            EdgeList removed = new EdgeList();
            // Every pass removes at least one edge, because the cycle's smallest weight drops to
            // 0. This is why the loop ends.
            while (!(cycle = Cycles.FindCycle(graph, true)).Empty)
            {
                // A one-edge cycle is a self-loop and is removed outright.
                if (cycle.Count == 1)
                {
                    Edge loop = cycle.FirstEdge();
                    removed.Add(loop);
                    graph.RemoveEdge(loop);
                    continue;
                }
                int minWeight = int.MaxValue;
                IEdgeCursor minCursor = cycle.Edges();
                while (minCursor.IsValid)
                {
                    int weight = weights.GetInt(minCursor.Edge);
                    if (weight < minWeight)
                        minWeight = weight;
                    minCursor.Next();
                }
                // Subtracts the cycle's smallest weight from each of its edges and removes those
                // that reach 0. With weights 3, 1, 2 the minimum is 1, the weights become 2, 0, 1,
                // and only the middle edge is removed. The other two keep their reduced weights
                // for later cycles.
                IEdgeCursor cycleCursor = cycle.Edges();
                while (cycleCursor.IsValid)
                {
                    Edge edge = cycleCursor.Edge;
                    int weight = weights.GetInt(edge) - minWeight;
                    weights.SetInt(edge, weight);
                    if (weight == 0)
                    {
                        removed.Add(edge);
                        graph.RemoveEdge(edge);
                    }
                    cycleCursor.Next();
                }
            }
            // The removed edges are sorted with the critical-edge provider so that re-insertion is
            // tried in rank order. Trying an edge earlier gives it a better chance of staying in
            // the graph.
            removed.Sort(new EdgeRankComparer(criticalEdges));
            IEdgeCursor removedCursor = removed.Edges();
            while (removedCursor.IsValid)
            {
                Edge edge = removedCursor.Edge;
                // An edge goes back if the graph stays acyclic and is then dropped from the
                // result. Otherwise it is removed again and stays in the result.
                graph.ReInsertEdge(edge);
                if (GraphChecker.IsAcyclic(graph))
                {
                    removed.RemoveAt(removedCursor);
                }
                else
                {
                    graph.RemoveEdge(edge);
                }
                removedCursor.Next();
            }
            return removed;
        }
    }
}
