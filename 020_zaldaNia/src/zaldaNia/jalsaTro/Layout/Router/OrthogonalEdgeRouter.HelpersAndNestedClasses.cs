/*
 * Holds the helper routines and nested classes of the orthogonal edge router: filling node and
 * edge maps with one value, checking whether a node-side segment overlaps port coordinates of
 * edges in the current routing scope, writing a text report of counters and timers, and the
 * validated configuration properties. Conflict checks go from TryRouteNode to RouteNodeEdges,
 * which walks four node lists of the segment's EdgeInfo in nodeInfoMap and calls
 * HasConflictingEdge for each node. FreeNodeCollector adds temporary nodes to the layout graph for
 * label boxes that stick out of their node, and removes them again before the next build.
 * PortCandidateIndex tallies port connections per rounded offset and per side, and the two
 * provider classes build a port constraint for each edge end on request.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
    using IConvertible = System.IConvertible;
    public partial class OrthogonalEdgeRouter
    {
        private static readonly string affectedEdgesKey = "y.layout.router.ORTHOGONAL_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";
        /// <summary>
        /// Writes the same double for every edge of graph in one cursor pass and returns the map
        /// that was passed in, so calls can be chained; map must accept a value for every edge of
        /// graph.
        /// </summary>
        internal virtual zaldaNia.jalsaTro.Algorithms.IEdgeMap SetAllEdgeValues(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.IEdgeMap map, double value)
        {
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = graph.qetabofqmmnpr();
            while (cursor.Ok)
            {
                map.SetDouble(cursor.Edge, value);
                cursor.Next();
            }
            return (map);
        }
        /// <summary>
        /// Node counterpart of SetAllEdgeValues: stores value with SetDouble for every node and
        /// returns the same map.
        /// </summary>
        internal virtual zaldaNia.jalsaTro.Algorithms.INodeMap FillNodeValues(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.INodeMap map, double value)
        {
            zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss();
            while (cursor.Ok)
            {
                map.SetDouble(cursor.Node, value);
                cursor.Next();
            }
            return (map);
        }
        /// <summary>
        /// Integer overload that stores with SetInt, so map must be one that holds int values for
        /// nodes.
        /// </summary>
        internal virtual zaldaNia.jalsaTro.Algorithms.INodeMap FillNodeValues(zaldaNia.jalsaTro.Algorithms.Graph graph, zaldaNia.jalsaTro.Algorithms.INodeMap map, int value)
        {
            zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = graph.khrgpfroknjss();
            while (cursor.Ok)
            {
                map.SetInt(cursor.Node, value);
                cursor.Next();
            }
            return (map);
        }
        /// <summary>
        /// When segment.y() is false no check runs and true is returned; otherwise the result is
        /// RouteNodeEdges, which is true when some node in the segment's lists has a conflicting
        /// port.
        /// </summary>
        private bool TryRouteNode(NodeRouteInfo2 segment)
        {
            bool result = true;
            if (segment.y())
            {
                result = this.RouteNodeEdges(segment);
            }
            return result;
        }
        /// <summary>
        /// The segment must have an EdgeInfo entry in nodeInfoMap, or the cast or the field access
        /// fails. segment.aa() picks one of two groups of four lists, and every element of every
        /// list is checked. The or-assignment keeps the loop running after the first hit, so the
        /// result is true if any node conflicts and false when all lists are empty.
        /// </summary>
        private bool RouteNodeEdges(NodeRouteInfo2 segment)
        {
            bool conflict = false;
            EdgeInfo info = (EdgeInfo)this.nodeInfoMap.Get(segment);
            zaldaNia.jalsaTro.Algorithms.ICursor[] cursors;
            if (segment.aa())
            {
                cursors = new zaldaNia.jalsaTro.Algorithms.ICursor[] { info.dbv.Cursor(), info.dbx.Cursor(), info.dbw.Cursor(), info.dby.Cursor() };
            }
            else
            {
                cursors = new zaldaNia.jalsaTro.Algorithms.ICursor[] { info.dbz.Cursor(), info.dcb.Cursor(), info.dca.Cursor(), info.dcc.Cursor() };
            }
            foreach (zaldaNia.jalsaTro.Algorithms.ICursor cursor in cursors)
            {
                while (cursor.IsValid)
                {
                    // Elements of these lists must be Nodes, since the cast throws for any other
                    // type.
                    conflict |= this.HasConflictingEdge((zaldaNia.jalsaTro.Algorithms.Node)cursor.Current, segment);
                    cursor.Next();
                }
            }
            return conflict;
        }
        /// <summary>
        /// Checks whether any edge at node has a port on the side of node that faces the segment,
        /// at a coordinate inside the closed range from z() to q(). When aa() holds, the side code
        /// is 1 if r() is less than one graphData coordinate of node and 2 otherwise; if not, it is
        /// 8 if s() is less than another coordinate and 4 otherwise. For example, r() = 5 and a
        /// node value of 10 give side 1. Outgoing edges are read through source-end accessors and
        /// incoming edges through target-end ones, with the same filters in both loops.
        /// </summary>
        private bool HasConflictingEdge(zaldaNia.jalsaTro.Algorithms.Node node, NodeRouteInfo2 segment)
        {
            bool conflict = false;
            sbyte side;
            double lower = segment.z();
            double upper = segment.q();
            zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedNodes = this.graphData.jhnrddgjtljrbas(SelectedNodesDpKey);
            zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedEdges = this.graphData.jhnrddgjtljrbas(SelectedEdgesDpKey);
            if (segment.aa())
            {
                side = segment.r() < this.graphData.jjdradtjfl(node) ? (sbyte)1 : (sbyte)2;
            }
            else
            {
                side = segment.s() < this.graphData.esnghqqrop(node) ? (sbyte)8 : (sbyte)4;
            }
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor outEdges = node.fnftajagronrhmk();
            while (outEdges.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Edge edge = outEdges.Edge;
                // In RouteSelectedEdges mode only edges marked true in the selected-edges map are
                // checked; in every other mode this test passes.
                if (this.edgeState != (sbyte)RoutingScope.RouteSelectedEdges || selectedEdges.GetBool(edge))
                {
                    // In RouteEdgesAtSelectedNodes mode the edge counts only if node or the node
                    // returned by edge.ronektcm(node) is selected; in other modes this test
                    // passes.
                    if (this.edgeState != (sbyte)RoutingScope.RouteEdgesAtSelectedNodes || selectedNodes.GetBool(node) || selectedNodes.GetBool(edge.ronektcm(node)))
                    {
                        // A strong constraint counts only when its side equals the computed side
                        // code; weak constraints and constraints on other sides add nothing.
                        PortConstraint constraint = PortConstraint.itglls(this.graphData, edge);
                        if (constraint != null && constraint.Strong && (sbyte)constraint.Side == side)
                        {
                            // Takes the .a component of the edge's point when aa() holds and .b
                            // otherwise, following the same choice that set the side code.
                            double coordinate = segment.aa() ? this.graphData.jitkhgmpcaojqaeeq(edge).a : this.graphData.jitkhgmpcaojqaeeq(edge).b;
                            // The range is closed: with lower 10 and upper 20, a coordinate of
                            // exactly 20 still gives a conflict.
                            conflict |= lower <= coordinate && upper >= coordinate;
                        }
                        // Only edges with no port constraint at all fall back to the candidate
                        // list; a weak or other-side constraint ends the check for this edge.
                        if (constraint == null)
                        {
                            // io.b is called with false for outgoing edges here and with true for
                            // incoming ones below; a null or empty result gives null, and the edge
                            // is skipped.
                            PortInfo port = this.FindFixedPortCandidate(io.b(this.graphData, edge, false));
                            // side & 15 leaves the codes 1, 2, 4 and 8 unchanged, so the
                            // candidate's Direction must equal the side code exactly.
                            if (port != null && port.Fixed && (int)port.Direction == (side & 15))
                            {
                                double coordinate = segment.aa() ? this.graphData.jitkhgmpcaojqaeeq(edge).a : this.graphData.jitkhgmpcaojqaeeq(edge).b;
                                conflict |= lower <= coordinate && upper >= coordinate;
                            }
                        }
                    }
                }
                outEdges.Next();
            }
            // Incoming edges repeat the same tests, but use PortConstraint.bnmlal and
            // heilddfhheishihtq in place of the accessors used for outgoing edges.
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor inEdges = node.hqdjhijrnojqgnrq();
            while (inEdges.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Edge edge = inEdges.Edge;
                if (this.edgeState != (sbyte)RoutingScope.RouteSelectedEdges || selectedEdges.GetBool(edge))
                {
                    if (this.edgeState != (sbyte)RoutingScope.RouteEdgesAtSelectedNodes || selectedNodes.GetBool(node) || selectedNodes.GetBool(edge.ronektcm(node)))
                    {
                        PortConstraint constraint = PortConstraint.bnmlal(this.graphData, edge);
                        if (constraint != null && constraint.Strong && (sbyte)constraint.Side == side)
                        {
                            double coordinate = segment.aa() ? this.graphData.heilddfhheishihtq(edge).a : this.graphData.heilddfhheishihtq(edge).b;
                            conflict |= lower <= coordinate && upper >= coordinate;
                        }
                        if (constraint == null)
                        {
                            PortInfo port = this.FindFixedPortCandidate(io.b(this.graphData, edge, true));
                            if (port != null && port.Fixed && (int)port.Direction == (side & 15))
                            {
                                double coordinate = segment.aa() ? this.graphData.heilddfhheishihtq(edge).a : this.graphData.heilddfhheishihtq(edge).b;
                                conflict |= lower <= coordinate && upper >= coordinate;
                            }
                        }
                    }
                }
                inEdges.Next();
            }
            return conflict;
        }
        /// <summary>
        /// Returns the first candidate that is not Fixed, or the first candidate if all are Fixed,
        /// and null for a null or empty collection. For fixed, free, fixed the result is the free
        /// second one, and for fixed, fixed it is the first. Because HasConflictingEdge also
        /// demands Fixed, a candidate list yields a conflict only when every entry in it is fixed.
        /// </summary>
        private PortInfo FindFixedPortCandidate(zaldaNia.jalsaTro.Util.ICollection candidates)
        {
            if (candidates == null || candidates.Empty)
            {
                return null;
            }
            PortInfo result = null;
            zaldaNia.jalsaTro.Util.IIterator iterator = candidates.soshdlmf();
            while (iterator.HasNext)
            {
                // Every element must be a PortInfo, or the cast throws.
                PortInfo candidate = (PortInfo)iterator.Next();
                if (result == null)
                {
                    result = candidate;
                }
                if (!candidate.Fixed)
                {
                    result = candidate;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Needs an EdgeInfo for segment in nodeInfoMap. It applies this.b with the numeric codes
        /// shown to the four lists chosen by aa(), then calls a(false, routeInfo) on every entry of
        /// deu and a(true, routeInfo) on every entry of dev.
        /// </summary>
        private void SetEdgeListFlags(NodeRouteInfo2 segment)
        {
            EdgeInfo info = (EdgeInfo)this.nodeInfoMap.Get(segment);
            if (segment.aa())
            {
                this.b(info.dbv, segment, 2);
                this.b(info.dbw, segment, 20);
                this.b(info.dbx, segment, 1);
                this.b(info.dby, segment, 10);
            }
            else
            {
                this.b(info.dbz, segment, 4);
                this.b(info.dca, segment, 40);
                this.b(info.dcb, segment, 8);
                this.b(info.dcc, segment, 80);
            }
            // The cast through object compiles for any type, but it throws InvalidCastException at
            // run time unless segment really is a NodeRouteInfo.
            NodeRouteInfo routeInfo = (NodeRouteInfo)(object)segment;
            zaldaNia.jalsaTro.Algorithms.ICursor cursor = routeInfo.deu.Cursor();
            while (cursor.IsValid)
            {
                ((NodeRouteInfo)cursor.Current).a(false, routeInfo);
                cursor.Next();
            }
            cursor = routeInfo.dev.Cursor();
            while (cursor.IsValid)
            {
                ((NodeRouteInfo)cursor.Current).a(true, routeInfo);
                cursor.Next();
            }
        }
        /// <summary>
        /// Builds a multi-line text framed by header lines, holding the routing mode, either the
        /// grid width or the minimum-distance field, and the counters and timers kept in fields.
        /// Each value is joined by string concatenation, so its ToString decides the format. For a
        /// mode other than the three listed, nothing follows "Chosen style is " except the rest of
        /// that line.
        /// </summary>
        private string BuildReport()
        {
            string report = string.Empty;
            report += "\n===Orthogonal Edge Router===\n";
            report += "Chosen style is ";
            switch (this.edgeState)
            {
                case (sbyte)RoutingScope.RouteAllEdges:
                    report += "ROUTE_ALL_EDGES";
                    break;
                case (sbyte)RoutingScope.RouteSelectedEdges:
                    report += "ROUTE_SELECTED_EDGES";
                    break;
                case (sbyte)RoutingScope.RouteEdgesAtSelectedNodes:
                    report += "ROUTE_EDGES_AT_SELECTED_NODES";
                    break;
            }
            if (this.gridRouting)
            {
                report += "; Grid Width = " + this.baseStep + "\n";
            }
            else
            {
                report += "; Minimum Distance = " + this.bendPenalty + "\n";
            }
            report += "Number of edges routed = " + this.edgeCount + "\n";
            report += "Number of bad edges = " + this.badEdgeCount + "\n";
            report += "Total routing time = " + this.nodeRouteMap + "\n";
            report += "Time for all edges = " + this.allEdgesTimer + "\n";
            report += "Number of Dijkstra runs = " + this.dijkstraRunCount + "\n";
            report += "Time for Dijkstra runs = " + this.dijkstraTimer + "\n";
            report += "RIG initially = " + this.gridRows + " nodes, " + this.initialRigEdgeCount + " edges\n";
            report += "RIG finally = " + this.finalRigNodeCount + " nodes, " + this.edgeCountAfterRouting + " edges\n";
            report += "Time for preparing the RIG = " + this.rigPreparationTimer + "\n";
            report += "Time for building the RIG = " + this.rigBuildTimer + "\n";
            report += "Time for decorating the RIG = " + this.rigDecorationTimer + "\n";
            report += "Time for instantiating the sweepline ";
            report += "= " + this.sweeplineInstantiationTimer + "\n";
            report += "Time for running the sweepline = " + this.sweeplineRunTimer + "\n";
            report += "===Orthogonal Edge Router===\n";
            return report;
        }
        /// <summary>
        /// Only RouteAllEdges, RouteSelectedEdges and RouteEdgesAtSelectedNodes are stored.
        /// RouteEdgesAtGrid, RouteSelectedEdgesAtGrid and any other value fall through to the
        /// ArgumentException, whose message shows the numeric value.
        /// </summary>
        public virtual RoutingScope RouteSelectionMode { get { return (RoutingScope)this.edgeState; } set { switch ((sbyte)value) { case (sbyte)(RoutingScope.RouteAllEdges): case ((sbyte)(RoutingScope.RouteSelectedEdges)): case ((sbyte)(RoutingScope.RouteEdgesAtSelectedNodes)): 
            this.edgeState = (sbyte)value; return; case ((sbyte)(RoutingScope.RouteEdgesAtGrid)): case ((sbyte)(RoutingScope.RouteSelectedEdgesAtGrid)): 
            break; } throw new System.ArgumentException("Argument '" + (sbyte)value + "' not allowed."); } }
        public virtual bool GridRouting { get { return this.gridRouting; } set { this.gridRouting = value; } }
        public virtual void SetGridOrigin(int x, int y)
        {
            // Stores a new Point2D built from the integer coordinates; GridOrigin then returns
            // that same instance.
            this.gridOrigin = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(x, y);
        }
        public virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GridOrigin { get { return gridOrigin; } }
        /// <summary>
        /// Values whose magnitude is below 2 are silently ignored. Others are stored as their
        /// absolute value in both baseStep and currentStep: -8 sets both to 8, while 1 leaves them
        /// unchanged.
        /// </summary>
        public virtual int GridSpacing { get { return this.baseStep; } set { if ((System.Math.Abs(value) >= 2)) { this.baseStep = System.Math.Abs(value); this.currentStep = this.baseStep; } } }
        /// <summary>
        /// The setter ignores values whose magnitude is below 4 and stores half the absolute value
        /// in bendPenalty, copying it into borderCapacity; -10 stores 5 in both. The getter passes
        /// twice bendPenalty to ConvertUtil.a.
        /// </summary>
        public virtual int MinimumDistance { get { return ConvertUtil.a(bendPenalty * 2); } set { if ((System.Math.Abs(value) >= 4)) { bendPenalty = System.Math.Abs(0.5 * value); this.borderCapacity = this.bendPenalty; } } }
        /// <summary>
        /// Stored inverted in uncoupledDistances, so the default of that field decides the default
        /// here.
        /// </summary>
        public virtual bool CoupledDistances { get { return !this.uncoupledDistances; } set { this.uncoupledDistances = !value; } }
        /// <summary>
        /// Values whose magnitude is below 2 are ignored. As with GridSpacing, a negative value is
        /// stored as its absolute value.
        /// </summary>
        public virtual int MinimumDistanceToNode { get { return minimumNodeDistance; } set { if ((System.Math.Abs(value) >= 0x2)) { this.minimumNodeDistance = System.Math.Abs(value); } } }
        public virtual bool LocalCrossingMinimization { get { return localCrossingMinimizationEnabled; } set { this.localCrossingMinimizationEnabled = value; } }
        /// <summary>
        /// Clamped into the range 0 to 1: -0.3 is stored as 0 and 1.5 as 1.
        /// </summary>
        public virtual double CenterToSpaceRatio { get { return centerToSpaceRatio; } set { if ((value < 0.0)) { value = 0.0; } else if ((value > 1.0)) { value = 1.0; } this.centerToSpaceRatio = value; } }
        /// <summary>
        /// Stores the raw value and recomputes all three flags on every set; a value equal to none
        /// of Balanced, Prefermiddle or Shortpath leaves all three false.
        /// </summary>
        public virtual RoutingAlgorithm PortAssignment { get { return (RoutingAlgorithm)preferenceValue; } set { preferenceValue = (sbyte)value; this.isBalanced = RoutingAlgorithm.Balanced == value; this.isPreferMiddle = RoutingAlgorithm.Prefermiddle == value; this.isPreferShortPath = RoutingAlgorithm.Shortpath == value; } }
        public virtual bool BadOrthogonal { get { return this.badOrthogonalFlag; } set { this.badOrthogonalFlag = value; } }
        public virtual bool UseCustomBorderCapacity { get { return useCustomBorderCapacity; } set { useCustomBorderCapacity = value; } }
        /// <summary>
        /// Stored as the absolute value, so -3 reads back as 3 and 0 is accepted; int.MinValue
        /// makes Math.Abs throw an OverflowException.
        /// </summary>
        public virtual int CustomBorderCapacity { get { return this.customBorderCapacity; } set { this.customBorderCapacity = System.Math.Abs(value); } }
        public virtual bool InnerPorts { get { return innerPortsEnabled; } set { innerPortsEnabled = value; } }
        /// <summary>
        /// Keeps in nodeSet the temporary nodes it adds to layoutGraph, so that ClearNodeSet
        /// removes exactly those nodes and no others.
        /// </summary>
        private class FreeNodeCollector
        {
            private LayoutGraph layoutGraph;
            private zaldaNia.jalsaTro.Algorithms.rejiofas nodeSet;
            internal FreeNodeCollector(LayoutGraph layoutGraph)
            {
                this.layoutGraph = layoutGraph; nodeSet = new zaldaNia.jalsaTro.Algorithms.rejiofas();
            }
            /// <summary>
            /// First removes the nodes from the previous call. Then, for each node whose
            /// label-layout array is not null, it adds one new node per label box that IsNearBox
            /// rejects, sized and placed like that box. The same nodeSet instance is returned each
            /// time, so a caller that keeps it sees it emptied and refilled by the next call.
            /// </summary>
            public virtual zaldaNia.jalsaTro.Algorithms.rejiofas CreateNodeSet()
            {
                this.ClearNodeSet();
                zaldaNia.jalsaTro.Algorithms.INodeCursor nodes = layoutGraph.khrgpfroknjss();
                while (nodes.Ok)
                {
                    zaldaNia.jalsaTro.Algorithms.Node node = nodes.Node;
                    zaldaNia.jalsaTro.Algorithms.Geometry.RectD box = layoutGraph.aiqrjaqhajtn(node);
                    INodeLabelLayout[] columns = layoutGraph.omhlperbqhteiemejk(nodes.Node);
                    // The cursor has to be advanced before continue, or the loop would stay on
                    // this node forever.
                    if (columns == null)
                    {
                        nodes.Next();
                        continue;
                    }
                    for (int i = 0; i < columns.Length; i++)
                    {
                        INodeLabelLayout column = columns[i];
                        zaldaNia.jalsaTro.Algorithms.Geometry.RectD columnBox = column.Box;
                        // A margin of 3 lets a label stick out up to just under 3 units on each
                        // side before it counts as outside its node.
                        if (!this.IsNearBox(box, columnBox, 3))
                        {
                            zaldaNia.jalsaTro.Algorithms.Node fakenode = layoutGraph.tpeofjrqdn();
                            layoutGraph.ngffehq(fakenode, (zaldaNia.jalsaTro.Algorithms.Geometry.Size2D)columnBox);
                            layoutGraph.pbqnkeekajm(fakenode, columnBox.Location);
                            nodeSet.Add(fakenode);
                        }
                    }
                    nodes.Next();
                }
                return nodeSet;
            }
            /// <summary>
            /// True when box covers otherBox on all four sides, with margin as tolerance. For
            /// example, box (0, 0, 100, 50) against a label at x -2, y 10, size 20 by 10 passes
            /// every test, since 0 &lt; 1, 0 &lt; 13, 50 &gt; 17 and 100 &gt; 15. A label at x -5
            /// fails because 0 &lt; -2 is false, so CreateNodeSet adds a node for it.
            /// </summary>
            private bool IsNearBox(zaldaNia.jalsaTro.Algorithms.Geometry.RectD box, zaldaNia.jalsaTro.Algorithms.Geometry.RectD otherBox, double margin)
            {
                return (box.Y < (otherBox.Y + margin)) && (box.X < (otherBox.X + margin)) && (box.Y + box.Height > (otherBox.Y + otherBox.Height - margin)) && (box.X + box.Width > (otherBox.X + otherBox.Width - margin)); 
            }
            /// <summary>
            /// Removes each collected node from layoutGraph through omatgrfkgg and then empties the
            /// set; it does nothing when the set is already empty, so a second call removes
            /// nothing.
            /// </summary>
            public virtual void ClearNodeSet()
            {
                if (!nodeSet.Empty)
                {
                    zaldaNia.jalsaTro.Algorithms.INodeCursor nodes = nodeSet.Nodes();
                    while (nodes.Ok)
                    {
                        layoutGraph.omatgrfkgg(nodes.Node);
                        nodes.Next();
                    }
                    nodeSet.Clear();
                }
            }
        }
        /// <summary>
        /// True when the NodeMarkers.apc map is registered and holds any non-null value for n;
        /// false when that map is absent.
        /// </summary>
        internal virtual bool HasNodeMarker(zaldaNia.jalsaTro.Algorithms.Node n)
        {
            zaldaNia.jalsaTro.Algorithms.IDataMapReader encodedFlags = this.graphData.jhnrddgjtljrbas((NodeMarkers.apc));
            if ((encodedFlags != null))
            {
                return (null != encodedFlags.Get(n));
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Equals is called on the constant, so a missing or null entry gives false rather than an
        /// exception.
        /// </summary>
        internal virtual bool IsPrimaryNode(zaldaNia.jalsaTro.Algorithms.Node n)
        {
            zaldaNia.jalsaTro.Algorithms.IDataMapReader encodedFlags = this.graphData.jhnrddgjtljrbas((NodeMarkers.apc));
            if ((encodedFlags != null))
            {
                return (NodeMarkers.apd.Equals(encodedFlags.Get(n)));
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same lookup as IsPrimaryNode, but compared against NodeMarkers.ape.
        /// </summary>
        internal virtual bool IsSecondaryNode(zaldaNia.jalsaTro.Algorithms.Node n)
        {
            zaldaNia.jalsaTro.Algorithms.IDataMapReader encodedFlags = this.graphData.jhnrddgjtljrbas((NodeMarkers.apc));
            if ((encodedFlags != null))
            {
                return (NodeMarkers.ape.Equals(encodedFlags.Get(n)));
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Summarises a PortEntries model. Every port goes into allPorts. Fixed ports add their
        /// connections to a count keyed by their offset floored to tenths, and free ports add
        /// theirs to each side they allow. It also keeps four per-side cell lists for AddPortCell
        /// and RemovePortCell. The direction bits 1, 2, 4 and 8 map to array slots 0, 1, 3 and 2,
        /// in that order.
        /// </summary>
        internal class PortCandidateIndex
        {
            private const int FirstSide = 0;
            private const int SecondSide = 1;
            private const int ThirdSide = 2;
            private const int FourthSide = 3;
            private EdgeRouteMap connectionCounts;
            private zaldaNia.jalsaTro.Algorithms.PointPath[] portCellLists;
            private int[] sideConnectionCounts;
            private zaldaNia.jalsaTro.Algorithms.PointPath allPorts;
            internal PortCandidateIndex(PortEntries model) : this()
            {
                zaldaNia.jalsaTro.Util.IIterator nodeInfos = model.Entries;
                while (nodeInfos.HasNext)
                {
                    PortEntries.PortEntry nodeInfo = (PortEntries.PortEntry)nodeInfos.Next();
                    PortInfo D = nodeInfo.hpmmktaleblkb;
                    allPorts.Add(D);
                    if ((D.Fixed))
                    {
                        // Fixed ports whose offsets floor to the same tenths share one key, and
                        // their connection counts are summed into it.
                        object xyKey = ToGridKey(D.XOffset, D.YOffset);
                        int connections = nodeInfo.Connections;
                        if ((this.connectionCounts.ContainsKey(xyKey)))
                        {
                            connections += ConvertUtil.b((IConvertible)this.connectionCounts.Get(xyKey));
                        }
                        this.connectionCounts.Put(xyKey, connections);
                        // A fixed port is not counted on any side, so it never lifts a side out of
                        // the -1 state.
                        continue;
                    }
                    if ((D.frjgclngtaiho(CompassFlags.North)))
                    {
                        // Max with 0 turns the -1 start marker into 0 before adding: a first add
                        // of 3 gives 3 and a second add of 2 gives 5. A port with 0 connections
                        // still turns the side count from -1 into 0. A port that allows several
                        // sides is counted on each of them.
                        sideConnectionCounts[0] = System.Math.Max(sideConnectionCounts[0], 0) + nodeInfo.Connections;
                    }
                    if ((D.frjgclngtaiho(CompassFlags.South)))
                    {
                        sideConnectionCounts[1] = System.Math.Max(sideConnectionCounts[1], 0) + nodeInfo.Connections;
                    }
                    if ((D.frjgclngtaiho(CompassFlags.West)))
                    {
                        sideConnectionCounts[2] = System.Math.Max(sideConnectionCounts[2], 0) + nodeInfo.Connections;
                    }
                    if ((D.frjgclngtaiho(CompassFlags.East)))
                    {
                        sideConnectionCounts[3] = System.Math.Max(sideConnectionCounts[3], 0) + nodeInfo.Connections;
                    }
                }
            }
            internal PortCandidateIndex()
            {
                this.connectionCounts = null;
                portCellLists = new zaldaNia.jalsaTro.Algorithms.PointPath[0x4];
                sideConnectionCounts = new int[0x4];
                this.allPorts = new zaldaNia.jalsaTro.Algorithms.PointPath();
                this.connectionCounts = new EdgeRouteMap();
                int i = 0;
                while (i < 0x4)
                {
                    portCellLists[i] = new zaldaNia.jalsaTro.Algorithms.PointPath();
                    // -1 marks a side that no free port allows. It is lifted to a real count only
                    // by the first add, which starts from 0.
                    sideConnectionCounts[i] = -1;
                    i++;
                }
            }
            /// <summary>
            /// Multiplies by 10 and floors each offset, so 1.23 and 1.29 both give 12 and -0.05
            /// gives -1; the floored values then go through ConvertUtil.a into a Point2D key.
            /// </summary>
            private static object ToGridKey(double A_0, double A_1)
            {
                return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(ConvertUtil.a(System.Math.Floor(A_0 * 10)), ConvertUtil.a(System.Math.Floor(A_1 * 10)));
            }
            public virtual zaldaNia.jalsaTro.Algorithms.PointPath GetAllPorts()
            {
                return this.allPorts;
            }
            /// <summary>
            /// Returns the summed connections of fixed ports at the floored offset, or -1 when no
            /// fixed port falls there.
            /// </summary>
            public virtual int GetConnectionCount(double A_0, double A_1)
            {
                object X = ToGridKey(A_0, A_1);
                if ((this.connectionCounts.ContainsKey(X)))
                {
                    return ConvertUtil.b((IConvertible)this.connectionCounts.Get(X));
                }
                return -1;
            }
            /// <summary>
            /// Adds up the free-port counts of every side whose bit is set in the mask, and returns
            /// int.MaxValue at once if any requested side is still -1. With 2 in slot 0 and 5 in
            /// slot 1, mask 3 gives 7; mask 0 gives 0.
            /// </summary>
            public virtual int GetEffectiveConnectionCount(int A_0)
            {
                int X = 0;
                if ((A_0 & 1) != 0)
                {
                    if (sideConnectionCounts[0] < 0)
                    {
                        return int.MaxValue;
                    }
                    X += sideConnectionCounts[0];
                }
                if ((A_0 & 2) != 0)
                {
                    if (sideConnectionCounts[1] < 0)
                    {
                        return int.MaxValue;
                    }
                    X += sideConnectionCounts[1];
                }
                if ((A_0 & 4) != 0)
                {
                    if (sideConnectionCounts[3] < 0)
                    {
                        return int.MaxValue;
                    }
                    X += sideConnectionCounts[3];
                }
                if ((A_0 & 8) != 0)
                {
                    if (sideConnectionCounts[2] < 0)
                    {
                        return int.MaxValue;
                    }
                    X += sideConnectionCounts[2];
                }
                return X;
            }
            /// <summary>
            /// Accepts only a single direction code, so combined masks such as 3 throw. The
            /// returned cursor must later be passed to RemovePortCell with the same code, so the
            /// cell is removed from the list it was added to.
            /// </summary>
            public virtual zaldaNia.jalsaTro.Algorithms.CellCursor AddPortCell(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D A_0, int A_1)
            {
                if (A_1 == 1)
                {
                    return portCellLists[0].AddLast(A_0);
                }
                if (A_1 == 2)
                {
                    return portCellLists[1].AddLast(A_0);
                }
                if (A_1 == 4)
                {
                    return portCellLists[3].AddLast(A_0);
                }
                if (A_1 == 8)
                {
                    return portCellLists[2].AddLast(A_0);
                }
                throw new System.Exception("unknown direction");
            }
            /// <summary>
            /// The cursor must come from AddPortCell with the same code, because only the list for
            /// that code is searched.
            /// </summary>
            public virtual void RemovePortCell(zaldaNia.jalsaTro.Algorithms.CellCursor A_0, int A_1)
            {
                if (A_1 == 1)
                {
                    portCellLists[0].RemoveCell(A_0);
                    return;
                }
                if (A_1 == 2)
                {
                    portCellLists[1].RemoveCell(A_0);
                    return;
                }
                if (A_1 == 4)
                {
                    portCellLists[3].RemoveCell(A_0);
                    return;
                }
                if (A_1 == 8)
                {
                    portCellLists[2].RemoveCell(A_0);
                    return;
                }
                throw new System.Exception("unknown direction");
            }
            /// <summary>
            /// Fills a new PointPath by calling drngaj once for each side list whose bit is set,
            /// going through the slots in the order 0, 1, 3, 2 for the bits 1, 2, 4, 8. Mask 0
            /// gives an empty path.
            /// </summary>
            public virtual zaldaNia.jalsaTro.Algorithms.PointPath GetPortCells(int A_0)
            {
                zaldaNia.jalsaTro.Algorithms.PointPath X = new zaldaNia.jalsaTro.Algorithms.PointPath();
                if ((A_0 & 1) != 0)
                {
                    X.drngaj(portCellLists[0]);
                }
                if ((A_0 & 2) != 0)
                {
                    X.drngaj(portCellLists[1]);
                }
                if ((A_0 & 4) != 0)
                {
                    X.drngaj(portCellLists[3]);
                }
                if ((A_0 & 8) != 0)
                {
                    X.drngaj(portCellLists[2]);
                }
                return X;
            }
        }
        private sealed partial class EdgeOrderComparer : System.Collections.IComparer
        {
            private readonly zaldaNia.jalsaTro.Algorithms.Node sourceNode;
            private readonly zaldaNia.jalsaTro.Algorithms.Node targetNode;
            private readonly NodeRouteInfo2 edgeInfo;
            private readonly OrthogonalEdgeRouter router;
            /// <summary>
            /// Stores the router, the two end nodes and the route info for use in its comparisons.
            /// </summary>
            public EdgeOrderComparer(OrthogonalEdgeRouter router, zaldaNia.jalsaTro.Algorithms.Node sourceNode, zaldaNia.jalsaTro.Algorithms.Node targetNode, NodeRouteInfo2 edgeInfo)
            {
                this.router = router;
                this.sourceNode = sourceNode;
                this.targetNode = targetNode;
                this.edgeInfo = edgeInfo;
            }
        }
        /// <summary>
        /// Provides {@link PortConstraint}s for every source port.
        /// </summary>
        private sealed class SourcePortConstraintProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
        {
            private readonly OrthogonalEdgeRouter router;
            public SourcePortConstraintProvider(OrthogonalEdgeRouter router)
            {
                this.router = router;
            }
            /// <summary>
            /// dataHolder must be an Edge, or the cast throws. The result wraps PortSide.Auto with
            /// CanRouteEdge called with true, whereas the target provider passes false.
            /// </summary>
            public override object Get(object dataHolder)
            {
                return PortConstraint.Create(PortSide.Auto, this.router.CanRouteEdge((zaldaNia.jalsaTro.Algorithms.Edge)dataHolder, true));
            }
        }
        /// <summary>
        /// Provides {@link PortConstraint}s for every target port.
        /// </summary>
        private sealed class TargetPortConstraintProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
        {
            private readonly OrthogonalEdgeRouter router;
            public TargetPortConstraintProvider(OrthogonalEdgeRouter router)
            {
                this.router = router;
            }
            /// <summary>
            /// Same as the source provider except that CanRouteEdge is called with false.
            /// </summary>
            public override object Get(object dataHolder)
            {
                return PortConstraint.Create(PortSide.Auto, this.router.CanRouteEdge((zaldaNia.jalsaTro.Algorithms.Edge)dataHolder, false));
            }
        }
    }
}
