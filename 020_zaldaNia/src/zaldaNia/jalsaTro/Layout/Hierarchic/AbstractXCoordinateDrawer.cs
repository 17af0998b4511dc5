/*
 * Computes node coordinates for a graph whose nodes are already split into layers. The abstract
 * base stacks the layers vertically, builds per-node gaps to each node's right-hand neighbour, and
 * answers border and half-size queries, while subclasses place nodes inside PositionLayers.
 * DoLayout stores the graph, fills the gap map, calls PositionLayers and then drops the map, so
 * that map exists only during one DoLayout call. AlignmentDecorator runs another drawer first and
 * then moves the nodes of each layer vertically so that every node's alignment point sits on a
 * shared line. Its nested data accessors supply typical per-node offsets for that alignment.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /// <summary>
    /// Base class for drawers that assign coordinates to the nodes of a layered graph.
    /// </summary>
    public abstract class AbstractXCoordinateDrawer : IXCoordinateDrawer
    {
        /// <summary>
        /// Minimal horizontal distance between bends of multi-parallel edges.
        /// </summary>
        protected double minimalMultiEdgeDistance;

        /// <summary>
        /// A given map that stores the dummy flags of the nodes.
        /// </summary>
        protected INodeMap dummyMap;

        /// <summary>
        /// Key of the data provider that stores the minimal length of the edges.
        /// </summary>
        protected object edgeLengthKey;

        /// <summary>
        /// Assigned by DoLayout and never cleared by Dispose; the border, position and size getters
        /// read it, so they need a DoLayout call to have set it first.
        /// </summary>
        protected LayoutGraph graph;

        /// <summary>
        /// Horizontal gap from each node to the next node in its layer, with both facing borders
        /// already added; it is null outside DoLayout.
        /// </summary>
        protected INodeMap distanceToNextNode;

        /// <summary>
        /// Subclasses implement this method to lay out the layers.
        /// </summary>
        /// <param name="layerLists">An array of NodeLists. Each NodeList contains one layer.</param>
        /// <param name="layerID">The layer of each node.</param>
        protected abstract void PositionLayers(NodeList[] layerLists, IDataAccessor layerID);

        public virtual double MinimalEdgeDistance
        {
            get
            {
                return minimalEdgeDistance;
            }
            set
            {
                minimalEdgeDistance = value;
            }
        }

        public virtual double MinimalMultiEdgeDistance
        {
            get
            {
                return minimalMultiEdgeDistance;
            }
            set
            {
                minimalMultiEdgeDistance = value;
            }
        }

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

        public virtual double MinimalLayerDistance
        {
            get
            {
                return minimalLayerDistance;
            }
            set
            {
                minimalLayerDistance = value;
            }
        }

        /// <summary>
        /// Write-only; a node with a non-null entry in this map counts as a dummy and gets zero
        /// borders in the Get*Border methods, so this map must be assigned before those methods
        /// run.
        /// </summary>
        public virtual INodeMap DummyMap
        {
            set
            {
                dummyMap = value;
            }
        }

        /// <summary>
        /// If this stays null, or the graph has no provider under it, layer gaps come only from
        /// MinimalLayerDistance.
        /// </summary>
        public virtual object EdgeLengthKey
        {
            set
            {
                edgeLengthKey = value;
            }
        }

        /// <summary>
        /// Wraps each list in a fresh cursor and delegates, so the lists themselves are not
        /// changed.
        /// </summary>
        public virtual void ComputeLayerPositions(LayoutGraph graph, NodeList[] layerLists)
        {
            INodeCursor[] layers = new INodeCursor[layerLists.Length];
            for (int i = 0; i < layerLists.Length; i++)
            {
                layers[i] = layerLists[i].Nodes();
            }
            ComputeLayerPositions(graph, layers);
        }

        /// <summary>
        /// Uses the graph passed in, not the stored field, and keeps every node's x while setting
        /// y. Each layer is a band as tall as its tallest node, and smaller nodes are centred in
        /// it. Example: a layer with heights 30 and 10, MinimalLayerDistance 60 and one out-edge of
        /// minimal length 80 gives the small node y = 0 + (30 - 10) / 2 = 10, and the next layer
        /// starts at 0 + 30 + 80 = 110.
        /// </summary>
        public virtual void ComputeLayerPositions(LayoutGraph graph, INodeCursor[] layers)
        {
            double[] layerHeights = new double[layers.Length];
            double currentY = 0d;
            for (int i = 0; i < layers.Length; i++)
            {
                double maxSize = 0d;
                INodeCursor cursor = layers[i];
                for (cursor.Reset2(); cursor.Ok; cursor.Next())
                {
                    maxSize = Math.Max(maxSize, graph.GetHeight(cursor.Node));
                }
                layerHeights[i] = maxSize;

                for (cursor.Reset2(); cursor.Ok; cursor.Next())
                {
                    double offset = (layerHeights[i] - graph.GetHeight(cursor.Node)) / 2d;
                    graph.SetLocation(cursor.Node, new Point2D(graph.GetX(cursor.Node), currentY + offset));
                }

                // the distance to the next layer is the largest minimal edge length
                double maxEdgeLength = MinimalLayerDistance;
                if (edgeLengthKey != null)
                {
                    IDataAccessor edgeLengths = graph.GetDataProvider(edgeLengthKey);
                    if (edgeLengths != null)
                    {
                        // Only out-edges of this layer count, so the gap depends on edges that
                        // leave the current layer.
                        for (cursor.Reset2(); cursor.Ok; cursor.Next())
                        {
                            Node node = cursor.Node;
                            for (IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next())
                            {
                                maxEdgeLength = Math.Max(maxEdgeLength, edgeLengths.GetDouble(ec.Edge));
                            }
                        }
                    }
                }

                currentY += layerHeights[i] + maxEdgeLength;
                // Rewinds the cursor so the caller can still iterate the layer afterwards.
                cursor.Reset2();
            }
        }

        /// <summary>
        /// The order matters: InitializeDistances needs the graph field, PositionLayers reads the
        /// gap map, and Dispose then releases that map.
        /// </summary>
        public virtual void DoLayout(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID)
        {
            graph = g;
            InitializeDistances(layerLists);
            PositionLayers(layerLists, layerID);
            Dispose();
        }

        /// <param name="v">The node</param>
        /// <returns>The x-coordinate of the left node border</returns>
        public virtual double GetLeftBorderPosition(Node v)
        {
            // x is the left side of the node box, so only the left border is subtracted, while the
            // right position adds the width plus the right border.
            return graph.GetX(v) - GetLeftBorder(v);
        }

        public virtual double GetRightBorderPosition(Node v)
        {
            return graph.GetX(v) + graph.GetWidth(v) + GetRightBorder(v);
        }

        public virtual double GetTopBorderPosition(Node v)
        {
            return graph.GetY(v) - GetTopBorder(v);
        }

        public virtual double GetBottomBorderPosition(Node v)
        {
            return graph.GetY(v) + graph.GetHeight(v) + GetBottomBorder(v);
        }

        public virtual double GetTotalWidth(Node v)
        {
            return graph.GetWidth(v) + GetLeftBorder(v) + GetRightBorder(v);
        }

        public virtual double GetTotalHeight(Node v)
        {
            return graph.GetHeight(v) + GetTopBorder(v) + GetBottomBorder(v);
        }

        /// <summary>
        /// Dummy nodes always get 0; a missing provider also gives 0. The other three border
        /// getters follow the same rule.
        /// </summary>
        public virtual double GetLeftBorder(Node v)
        {
            if (dummyMap.Get(v) != null)
            {
                return 0d;
            }
            IDataAccessor left = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderLeft);
            if (left == null)
            {
                return 0d;
            }
            return left.GetDouble(v);
        }

        public virtual double GetRightBorder(Node v)
        {
            if (dummyMap.Get(v) != null)
            {
                return 0d;
            }
            IDataAccessor right = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderRight);
            if (right == null)
            {
                return 0d;
            }
            return right.GetDouble(v);
        }

        public virtual double GetTopBorder(Node v)
        {
            if (dummyMap.Get(v) != null)
            {
                return 0d;
            }
            IDataAccessor top = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderTop);
            if (top == null)
            {
                return 0d;
            }
            return top.GetDouble(v);
        }

        public virtual double GetBottomBorder(Node v)
        {
            if (dummyMap.Get(v) != null)
            {
                return 0d;
            }
            IDataAccessor bottom = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderBottom);
            if (bottom == null)
            {
                return 0d;
            }
            return bottom.GetDouble(v);
        }

        /// <summary>
        /// Distance from the node centre to its outer left edge, e.g. width 40 with left border 5
        /// gives 25.
        /// </summary>
        public virtual double GetLeftHalfWidth(Node v)
        {
            return graph.GetWidth(v) / 2d + GetLeftBorder(v);
        }

        public virtual double GetRightHalfWidth(Node v)
        {
            return graph.GetWidth(v) / 2d + GetRightBorder(v);
        }

        public virtual double GetTopHalfHeight(Node v)
        {
            return graph.GetHeight(v) / 2d + GetTopBorder(v);
        }

        public virtual double GetBottomHalfHeight(Node v)
        {
            return graph.GetHeight(v) / 2d + GetBottomBorder(v);
        }

        /// <summary>
        /// The gap map is indexed by node index and sized to graph.N. Base gaps come from
        /// LayerDistanceCalculator when the graph has no NodeDistance provider; otherwise each
        /// node's value is copied from that provider.
        /// </summary>
        protected virtual void InitializeDistances(NodeList[] layerLists)
        {
            IDataAccessor rightBorder = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderRight);
            IDataAccessor leftBorder = graph.GetDataProvider(HierarchicDrawerKeys.NodeBorderLeft);
            IDataAccessor nodeDistances = graph.GetDataProvider(HierarchicDrawerKeys.NodeDistance);
            distanceToNextNode = MapFactory.CreateIndexNodeMap(new double[graph.N]);

            if (nodeDistances == null)
            {
                LayerDistanceCalculator distances = new LayerDistanceCalculator();
                distances.SetMinimalEdgeDistance(MinimalEdgeDistance);
                distances.SetMinimalNodeDistance(MinimalNodeDistance);
                distances.Calculate(graph, layerLists, dummyMap, distanceToNextNode);
            }
            else
            {
                for (INodeCursor nc = graph.Nodes(); nc.Ok; nc.Next())
                {
                    Node node = nc.Node;
                    distanceToNextNode.SetDouble(node, nodeDistances.GetDouble(node));
                }
            }

            // Adds the facing borders of each adjacent pair to the base gap. Example: base 20,
            // right border 5 of the node and left border 3 of its successor give 28. Unlike
            // GetLeftBorder and GetRightBorder, this reads the providers directly, so dummy nodes
            // are not exempted.
            for (int i = 0; i < layerLists.Length; i++)
            {
                INodeCursor nodecur = layerLists[i].Nodes();
                // Skips empty layers. The last node of a layer keeps its base gap without any
                // border added.
                if (!nodecur.Ok)
                {
                    continue;
                }

                Node node = nodecur.Node;
                nodecur.Next();
                while (nodecur.Ok)
                {
                    Node nextNode = nodecur.Node;
                    double distance = distanceToNextNode.GetDouble(node);
                    if (rightBorder != null)
                    {
                        distance += rightBorder.GetDouble(node);
                    }
                    if (leftBorder != null)
                    {
                        distance += leftBorder.GetDouble(nextNode);
                    }
                    distanceToNextNode.SetDouble(node, distance);
                    node = nextNode;
                    nodecur.Next();
                }
            }
        }

        /// <summary>
        /// Returns the distance of node v to the next node on the right.
        /// </summary>
        protected virtual double GetDistanceToNextNode(Node v)
        {
            // Valid only while DoLayout runs, because Dispose nulls the map afterwards.
            return distanceToNextNode.GetDouble(v);
        }

        /// <summary>
        /// Releases the data structures used during the layout.
        /// </summary>
        protected virtual void Dispose()
        {
            distanceToNextNode = null;
        }

        /// <summary>
        /// Minimal horizontal distance between two nodes.
        /// </summary>
        protected double minimalNodeDistance = 20d;

        /// <summary>
        /// Minimal vertical distance between two layers.
        /// </summary>
        protected double minimalLayerDistance = 60d;

        /// <summary>
        /// Minimal horizontal distance between two edge bends.
        /// </summary>
        protected double minimalEdgeDistance = 5d;

        protected AbstractXCoordinateDrawer()
        {
        }
    }

    /// <summary>
    /// Wraps another drawer and afterwards aligns the nodes of each layer vertically
    /// according to the alignment points stored in <see cref="NodeAlignmentPointDpKey"/>.
    /// </summary>
    public class AlignmentDecorator : IXCoordinateDrawer
    {
        private IXCoordinateDrawer inner;

        /// <summary>
        /// A null inner drawer is rejected at once, so DoLayout and the setters can forward calls
        /// without checking.
        /// </summary>
        public AlignmentDecorator(IXCoordinateDrawer inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException();
            }
            this.inner = inner;
        }

        /// <summary>
        /// Moves the nodes of each layer to their alignment points and shifts the following layers
        /// by the height the layer gained or lost.
        /// </summary>
        protected virtual void AlignNodes(LayoutGraph graph, NodeList[] lists)
        {
            // shift collects how much taller or shorter the earlier layers became, and every later
            // layer is moved by that amount.
            double shift = 0d;
            for (int i = 0; i < lists.Length; i++)
            {
                INodeCursor cursor = lists[i].Nodes();
                double maxAbove = 0d;
                double maxBelow = 0d;
                double minY = double.MaxValue;
                double maxY = double.MinValue;
                // maxAbove and maxBelow are the largest extents of the nodes above and below the
                // alignment line. A node centred at alignY - align reaches from alignY - (h/2 +
                // align) to alignY + (h/2 - align).
                for (cursor.Reset2(); cursor.Ok; cursor.Next())
                {
                    Node node = cursor.Node;
                    INodeLayout layout = graph.GetNodeLayout(node);
                    minY = Math.Min(minY, layout.Y);
                    maxY = Math.Max(maxY, layout.Y + layout.Height);
                    double align = GetAlignmentOffset(node);
                    maxAbove = Math.Max(maxAbove, layout.Height * 0.5 + align);
                    maxBelow = Math.Max(maxBelow, layout.Height * 0.5 - align);
                }

                double layerHeight = maxAbove + maxBelow;
                // Puts the highest aligned top at the layer's old smallest y, moved by the shift
                // of earlier layers. Example with top alignment (align = -h/2) and heights 40 and
                // 20: maxAbove is 0, so both tops land on alignY.
                double alignY = minY + shift + maxAbove;
                for (cursor.Reset2(); cursor.Ok; cursor.Next())
                {
                    Node node = cursor.Node;
                    double align = GetAlignmentOffset(node);
                    graph.SetCenter(node, graph.GetCenterX(node), alignY - align);
                }
                // An empty layer leaves minY at MaxValue and maxY at MinValue, so this test fails
                // and the shift does not change.
                if (minY <= maxY)
                {
                    // The new band height minus the old one. For example, an old span of 30 that
                    // becomes 40 moves every following layer down by 10.
                    shift += layerHeight - (maxY - minY);
                }
            }
        }

        /// <summary>
        /// Returns the offset of the alignment point from the node center.
        /// </summary>
        private static double GetAlignmentOffset(Node node)
        {
            // Reads the provider from the node's own graph; without one the offset is 0, which
            // lines up the node centres.
            IDataAccessor align = node.Graph.GetDataProvider(NodeAlignmentPointDpKey);
            if (align == null)
            {
                return 0d;
            }
            return align.GetDouble(node);
        }

        /// <summary>
        /// The inner drawer must run first, because AlignNodes changes only y and works from the
        /// positions it produced.
        /// </summary>
        public virtual void DoLayout(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID)
        {
            inner.DoLayout(g, layerLists, layerID);
            AlignNodes(g, layerLists);
        }

        /// <summary>
        /// Setters only forward to the inner drawer; the decorator keeps no copies and has no
        /// getters.
        /// </summary>
        public virtual INodeMap DummyMap
        {
            set
            {
                inner.DummyMap = value;
            }
        }

        public virtual double MinimalEdgeDistance
        {
            set
            {
                inner.MinimalEdgeDistance = value;
            }
        }

        public virtual double MinimalLayerDistance
        {
            set
            {
                inner.MinimalLayerDistance = value;
            }
        }

        public virtual double MinimalMultiEdgeDistance
        {
            set
            {
                inner.MinimalMultiEdgeDistance = value;
            }
        }

        public virtual double MinimalNodeDistance
        {
            set
            {
                inner.MinimalNodeDistance = value;
            }
        }

        /// <summary>
        /// Data provider key for the offset of each node's alignment point from its center.
        /// </summary>
        public static readonly object NodeAlignmentPointDpKey = "y.layout.hierarchic.AlignmentDrawer.NODE_ALIGNMENT_POINT_DPKEY";

        // aligns nodes at their top border
        public sealed class NegativeHalfHeightProvider : DataAccessor
        {
            /// <summary>
            /// Expects a Node whose Graph is a LayoutGraph; any other holder fails the cast.
            /// Example: height 30 gives -15, which puts the node's top on the line.
            /// </summary>
            public override double GetDouble(object dataHolder)
            {
                Node node = (Node) dataHolder;
                LayoutGraph graph = (LayoutGraph) node.Graph;
                double height = graph.GetHeight(node);
                return -0.5 * height;
            }
        }

        /// <summary>
        /// Example: width 50 gives -25.
        /// </summary>
        public sealed class NegativeHalfWidthProvider : DataAccessor
        {
            public override double GetDouble(object dataHolder)
            {
                Node node = (Node) dataHolder;
                LayoutGraph graph = (LayoutGraph) node.Graph;
                double width = graph.GetWidth(node);
                return -0.5 * width;
            }
        }

        /// <summary>
        /// Returns the same value as NegativeHalfWidthProvider, minus half the node width.
        /// </summary>
        public sealed class NegativeHalfWidthOffsetProvider : DataAccessor
        {
            public override double GetDouble(object dataHolder)
            {
                Node node = (Node) dataHolder;
                LayoutGraph graph = (LayoutGraph) node.Graph;
                double width = graph.GetWidth(node);
                return -0.5 * width;
            }
        }

        // aligns nodes at their bottom border
        public sealed class HalfHeightProvider : DataAccessor
        {
            /// <summary>
            /// Example: height 40 gives 20, so the centre sits 20 above the alignment line and the
            /// bottom lies on it.
            /// </summary>
            public override double GetDouble(object dataHolder)
            {
                Node node = (Node) dataHolder;
                LayoutGraph graph = (LayoutGraph) node.Graph;
                double height = graph.GetHeight(node);
                return 0.5 * height;
            }
        }
    }
}
