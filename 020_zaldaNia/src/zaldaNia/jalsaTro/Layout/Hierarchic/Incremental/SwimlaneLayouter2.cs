/*
 * Turns top-level group nodes into swimlanes. It hides those group nodes, gives every remaining
 * node a LaneKey through the SwimlaneDescriptorDpKey accessor and runs CoreLayouter, then resizes
 * and moves the group nodes so that together they cover the result. During the core run the
 * parent-id accessor is swapped for ParentNodeDataProvider, and afterwards the original parent-id
 * and descriptor accessors are put back. OrderSwimlanesFromSketch decides whether lanes keep their
 * left-to-right order from the input coordinates (NodeOrderKey, compared through
 * DataProviderComparer). Lanes that receive no nodes are fitted in by enlarging a neighbour's
 * insets or by placing them beside the laid-out lanes.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    using zaldaNia.jalsaTro.Util;
    using zaldaNia.jalsaTro.Util.Geom;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout.Grouping;
    using IComparer=System.Collections.IComparer;

    /// <summary>
    /// A layout stage that turns the top-level group nodes into swimlanes
    /// and runs <see cref="CoreDelegatingLayouter.CoreLayouter">the core layouter</see>
    /// on the remaining nodes.
    /// </summary>
    public class SwimlaneLayouter2 : CoreDelegatingLayouter
    {
        /// <summary>
        /// Returns whether the lane sketch should be used or not.
        /// </summary>
        public virtual bool OrderSwimlanesFromSketch
        {
            get { return orderSwimlanesFromSketch; }
            set { orderSwimlanesFromSketch = value; }
        }

        /// <summary>
        /// Keeps the insets as they were before spacing and empty-lane padding were added, so that
        /// after layout the group node can be shrunk by exactly the added amount.
        /// </summary>
        private class InsetLaneKey : LaneKey
        {
            internal double originalLeftInset;
            internal double originalRightInset;

            public InsetLaneKey(IComparable A_0) : base(A_0)
            {
            }
        }

        private bool orderSwimlanesFromSketch;


        /// <summary>
        /// Orders lanes by the horizontal center of their group node in the input, and uses the
        /// creation index to break ties. A key without a node sorts before all others.
        /// </summary>
        private class NodeOrderKey : IComparable
        {
            private readonly LayoutGraph graph;
            private readonly Node node;
            private int index;

            public NodeOrderKey(LayoutGraph A_0, Node A_1, int A_2) : base()
            {
                graph = A_0;
                node = A_1;
                this.index = A_2;
            }

            public virtual int CompareTo(object o)
            {
                SwimlaneLayouter2.NodeOrderKey other = (SwimlaneLayouter2.NodeOrderKey)o;

                // null objects in front
                if (this.node == null)
                {
                    // Two keys without a node compare as equal, so the default lane never outranks
                    // another node-less key.
                    if (o == this || other.node == null) return 0;
                    return -1;
                }
                if (other.node == null) return 1;

                // sort by increasing center x
                INodeLayout info1 = graph.crtmisllq(this.node);
                INodeLayout info2 = graph.crtmisllq(other.node);
                // For example X = 10 and Width = 40 give a center of 10 + 20 = 30.
                double center1 = info1.X + (0.5 * info1.Width);
                double center2 = info2.X + (0.5 * info2.Width);
                int diff = SortHelper.Compare(center1, center2);

                // Falling back to the creation index makes the order total: two groups centered at
                // the same x keep the order in which they were found.
                return (diff == 0) ? SortHelper.Compare(this.index, other.index) : diff;
            }
        }

        public virtual double Spacing
        {
            get { return spacing; }
            set { spacing = value; }
        }

        private double spacing;

        /// <summary>
        /// Returns false when no core layouter is set; otherwise the answer comes from the core
        /// layouter.
        /// </summary>
        public override bool eatfoodem(LayoutGraph graph)
        {
            return ((CoreLayouter != null) && (CoreLayouter.eatfoodem(graph)));
        }


        /// <summary>
        /// Performs the actual layout.
        /// </summary>
        /// <param name="graph">the graph to be laid out</param>
        public override void PerformLayout(LayoutGraph graph)
        {
            if (graph.Empty) return;

            IDataAccessor groupDp = graph.ibgjntbabpkspnk(gechrcedibmb.GroupDpKey);
            IDataAccessor idDp = graph.ibgjntbabpkspnk(gechrcedibmb.NodeIdDpKey);
            IDataAccessor parentIdDP = graph.ibgjntbabpkspnk(gechrcedibmb.ParentNodeIdDpKey);
            // Without group, id and parent-id data, no lanes can be found, so only the core
            // layouter runs.
            if (groupDp == null || idDp == null || parentIdDP == null)
            {
                CoreLayouter.PerformLayout(graph);
                return;
            }

            // Collects the id of every node. A parent id missing from this set means the parent is
            // not in the graph, which is what makes a group top-level below.
            NodeSet ids = new NodeSet();
            INodeCursor nc = graph.oqjttplshogij();
            while (nc.Ok)
            {
                ids.Add(idDp.Get(nc.Node));
                nc.Next();
            }

            NodeList lanes = new NodeList();
            // nodeMap maps each lane node to its InsetLaneKey, and map maps each node id back to
            // its node.
            DataMap nodeMap = new ObjectMap();
            DataMap map = new ObjectMap();
            int index = 0;

            IDataAccessor groupInsetsDp = graph.ibgjntbabpkspnk(gechrcedibmb.GroupNodeInsetsDpKey);
            IDataAccessor minNodeSizesDp = graph.ibgjntbabpkspnk(gechrcedibmb.MinimumNodeSizeDpKey);

            // top-level group nodes become lanes
            INodeCursor nodeCursor = graph.oqjttplshogij();
            while (nodeCursor.Ok)
            {
                Node group = nodeCursor.Node;
                map.Put(idDp.Get(group), group);
                // A lane is a group node whose parent id matches no node in the graph. The
                // Contains check keeps a group from being registered twice.
                if (groupDp.GetBool(group) && !ids.Contains(parentIdDP.Get(group)) && !lanes.Contains(group))
                {
                    lanes.Add((object)group);
                    // index++ records the order in which lanes are found, which NodeOrderKey uses
                    // for ties.
                    NodeOrderKey it = new SwimlaneLayouter2.NodeOrderKey(graph, group, index++);
                    SwimlaneLayouter2.InsetLaneKey currentLane = new SwimlaneLayouter2.InsetLaneKey(it);
                    // Insets start at zero and are replaced by the group's left and right insets
                    // only when the inset accessor returns a value.
                    currentLane.RightLaneInset = 0;
                    currentLane.LeftLaneInset = 0;

                    if (groupInsetsDp != null)
                    {
                        Insets insets = ArrayFactory.AsInsets(groupInsetsDp.Get(group));
                        if (insets != null)
                        {
                            currentLane.LeftLaneInset = insets.left;
                            currentLane.RightLaneInset = insets.right;
                        }
                    }
                    if (minNodeSizesDp != null)
                    {
                        Object minSizeO = minNodeSizesDp.Get(group);
                        if (minSizeO is zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D)
                        {
                            zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D minSize = (zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D) minSizeO;
                            // Only the width of the minimum size is used here; the minimum height
                            // is applied after layout.
                            currentLane.MinimumLaneWidth = minSize.Width;
                        }
                    }

                    currentLane.originalLeftInset = currentLane.LeftLaneInset;
                    currentLane.originalRightInset = currentLane.RightLaneInset;
                    // Spacing goes only into the right inset, which separates each lane from the
                    // next. For example, a right inset of 5 with spacing 20 becomes 25 for the
                    // core layouter, while originalRightInset keeps 5 for the later shrink.
                    currentLane.RightLaneInset += this.spacing;
                    // IndexFixed follows OrderSwimlanesFromSketch, so lanes are marked as having a
                    // fixed index only when sketch ordering is on.
                    currentLane.IndexFixed = orderSwimlanesFromSketch;
                    nodeMap.Put(group, currentLane);
                }
                nodeCursor.Next();
            }

            GraphHider forestSkeleton = new GraphHider(graph);
            IComparer comparer = new SwimlaneLayouter2.DataProviderComparer(nodeMap);

            // Hiding the lanes also hides the edges attached to them, and each of those edges is
            // then handed to tfbdsorste.mpcpaqanm.
            forestSkeleton.HideNodes(lanes);
            var ec = forestSkeleton.GetHiddenEdges();
            while (ec.Ok)
            {
                tfbdsorste.mpcpaqanm(graph, ec.Edge);
                ec.Next();
            }

            // An empty graph after hiding means there are only lanes. They get the largest height
            // among them and are placed left to right at y = 0; for example, widths 100 and 80
            // with spacing 20 give x = 0 and x = 120.
            if (graph.Empty)
            {
                // only lanes: put them side by side with a common height
                forestSkeleton.UnhideAll();
                if (orderSwimlanesFromSketch)
                {
                    // sort lanes in 'sketch' order
                    lanes.Sort(comparer);
                }

                double maxHeight = 0;
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    maxHeight = Math.Max(maxHeight, graph.crtmisllq(nodeCursor.Node).Height);
                    nodeCursor.Next();
                }

                double x = 0;
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    INodeLayout info = graph.crtmisllq(nodeCursor.Node);
                    info.SetSize(info.Width, maxHeight);
                    info.SetLocation(x, 0);
                    x += info.Width + spacing;
                    nodeCursor.Next();
                }
                return;
            }

            // lane for nodes outside of any lane
            LaneKey defaultLane = new LaneKey(new SwimlaneLayouter2.NodeOrderKey(graph, null, ++index));
            defaultLane.IndexFixed = false;
            defaultLane.LeftLaneInset = 0;
            defaultLane.RightLaneInset = spacing;

            // For the duration of the core run, the parent-id accessor is replaced by one that
            // skips over lane nodes.
            DataAccessor parentDp = new SwimlaneLayouter2.ParentNodeDataProvider(parentIdDP, map, lanes);
            graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
            graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentDp);

            INodeMap laneMap = graph.ekaggqcndrslh();
            ISet usedLanes = new NodeSet();
            nodeCursor = graph.oqjttplshogij();
            // Walks up through the parent ids until it reaches either a top-level parent (default
            // lane) or the nearest ancestor that is a lane. Nodes in groups nested inside a lane
            // therefore get that lane, and usedLanes records which lanes received at least one
            // node.
            while (nodeCursor.Ok)
            {
                Node node = nodeCursor.Node;
                object parentId = parentIdDP.Get(node);
                while (true)
                {
                    if (!ids.Contains(parentId))
                    {
                        laneMap.Set(node, defaultLane);
                        break;
                    }
                    Node parent = (Node)map.Get(parentId);
                    if (lanes.Contains(parent))
                    {
                        laneMap.Set(node, (LaneKey)nodeMap.Get(parent));
                        usedLanes.Add(parent);
                        break;
                    }
                    parentId = parentIdDP.Get(parent);
                }
                nodeCursor.Next();
            }

            // With sketch ordering and some lanes left empty, each empty lane's width plus spacing
            // is added to the right inset of the used lane before it. Empty lanes ahead of the
            // first used lane add to that lane's left inset instead. Example with spacing 10 and
            // sorted lanes A (empty, width 50), B (used), C (empty, width 30): B's left inset
            // grows by 60 and its right inset by 40.
            if (usedLanes.Count != lanes.Count && orderSwimlanesFromSketch)
            {
                // reserve the space of empty lanes in the insets of their neighbours
                lanes.Sort(comparer);
                double pendingWidth = 0;
                LaneKey previousLane = null;
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    Node lane = nodeCursor.Node;
                    LaneKey descriptor = (LaneKey)nodeMap.Get(lane);
                    if (usedLanes.Contains(lane))
                    {
                        descriptor.LeftLaneInset = descriptor.LeftLaneInset + pendingWidth;
                        pendingWidth = 0;
                        previousLane = descriptor;
                    }
                    else
                    {
                        double width = graph.crtmisllq(lane).Width;
                        if (previousLane != null)
                        {
                            previousLane.RightLaneInset = previousLane.RightLaneInset + width + spacing;
                        }
                        else
                        {
                            pendingWidth += width + spacing;
                        }
                    }
                    nodeCursor.Next();
                }
            }

            // Any descriptor accessor already on the graph is saved here and put back after the
            // core run.
            IDataAccessor oldDP = graph.ibgjntbabpkspnk(IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey);
            if (oldDP != null)
            {
                graph.qnrdpottoepjanmomc(IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey);
            }
            graph.jbdmqjojorqbgle(IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey, laneMap);
            
            CoreLayouter.PerformLayout(graph);
            
            graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
            graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentIdDP);
            graph.qnrdpottoepjanmomc(IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey);
            if (oldDP != null)
            {
                graph.jbdmqjojorqbgle(IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey, oldDP);
            }
            // laneMap is passed to olrqiaqbmqbflh only after the accessor that referred to it has
            // been removed.
            graph.olrqiaqbmqbflh(laneMap);

            // extend the lanes so that the complete layout is covered
            zaldaNia.jalsaTro.Util.Geom.Rectangle desBox = graph.aanhmqbbrenssq();
            forestSkeleton.UnhideAll();

            double top = desBox.y;
            double bottom = desBox.y + desBox.height;
            // top and bottom are pushed out by the largest top and bottom group insets. For
            // example, y = 0 with a top inset of 15 gives top = -15. Without inset data a fixed
            // margin of 10 is added on each side.
            if (groupInsetsDp != null)
            {
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    Node lane = nodeCursor.Node;
                    Insets insets = ArrayFactory.AsInsets(groupInsetsDp.Get(lane));
                    if (insets != null)
                    {
                        top = Math.Min(desBox.y - insets.top, top);
                        bottom = Math.Max(desBox.y + desBox.height + insets.bottom, bottom);
                    }
                    nodeCursor.Next();
                }
            }
            else
            {
                top -= 10;
                bottom += 10;
            }

            double laneHeight = bottom - top;
            // Every lane gets this one height, raised to the largest minimum height among the
            // lanes.
            if (minNodeSizesDp != null)
            {
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    Object minSizeO = minNodeSizesDp.Get(nodeCursor.Node);
                    if (minSizeO is zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D)
                    {
                        double minHeight = ((zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D)minSizeO).Height;
                        if (laneHeight < minHeight)
                        {
                            laneHeight = minHeight;
                        }
                    }
                    nodeCursor.Next();
                }
            }

            bool placed = false;
            double pos = Double.NaN;
            double maxRight = Double.MinValue;
            // If no lane received nodes, placement starts at the right edge of the default lane.
            if (usedLanes.Empty)
            {
                placed = true;
                pos = maxRight = defaultLane.ComputedLanePosition + defaultLane.ComputedLaneWidth;
            }

            nodeCursor = lanes.Nodes();
            while (nodeCursor.Ok)
            {
                Node lane = nodeCursor.Node;
                LaneKey descriptor = (LaneKey)nodeMap.Get(lane);
                INodeLayout info = graph.bmkfmoraoiatd(lane);
                // A negative index means the core layouter gave this lane no index. With sketch
                // ordering, such a lane after an already placed one is chained to the right of pos
                // with spacing between.
                if (descriptor.ComputedLaneIndex < 0)
                {
                    // empty lanes follow the previous lane when ordered by sketch
                    if (placed && orderSwimlanesFromSketch)
                    {
                        info.SetSize(info.Width, laneHeight);
                        info.SetLocation(pos + spacing, top);
                        pos = info.X + info.Width;
                    }
                }
                else
                {
                    double leftInset = 0;
                    double rightInset = 0;
                    if (descriptor is SwimlaneLayouter2.InsetLaneKey)
                    {
                        SwimlaneLayouter2.InsetLaneKey prob = (SwimlaneLayouter2.InsetLaneKey)descriptor;
                        // Removes only what this layouter added to the insets. For example, a
                        // computed width of 200 with 60 added on the left and 20 (spacing) added
                        // on the right gives a width of 120, shifted 60 to the right.
                        leftInset = descriptor.LeftLaneInset - prob.originalLeftInset;
                        rightInset = descriptor.RightLaneInset - prob.originalRightInset;
                    }
                    info.SetSize(descriptor.ComputedLaneWidth - (leftInset + rightInset), laneHeight);
                    info.SetLocation(descriptor.ComputedLanePosition + leftInset, top);
                    pos = info.X + info.Width;
                    maxRight = Math.Max(pos, maxRight);

                    // For the first laid-out lane under sketch ordering, the empty lanes before it
                    // in sorted order are placed leftwards from its X, in the space reserved
                    // earlier through pendingWidth.
                    if (!placed && orderSwimlanesFromSketch)
                    {
                        // put the empty lanes in front of the first laid out lane to its left
                        INodeCursor previous = lanes.Nodes();
                        while (previous.Ok && previous.Current != (object)lane)
                        {
                            previous.Next();
                        }
                        previous.Previous2();
                        double left = info.X;
                        while (previous.Ok)
                        {
                            INodeLayout previousInfo = graph.bmkfmoraoiatd(previous.Node);
                            previousInfo.SetSize(previousInfo.Width, laneHeight);
                            previousInfo.SetLocation(left - previousInfo.Width - spacing, top);
                            left -= previousInfo.Width + spacing;
                            previous.Previous2();
                        }
                    }
                    placed = true;
                }
                nodeCursor.Next();
            }

            // Without sketch ordering, empty lanes are appended in list order to the right of the
            // rightmost lane placed so far.
            if (!orderSwimlanesFromSketch)
            {
                // empty lanes go to the right
                nodeCursor = lanes.Nodes();
                while (nodeCursor.Ok)
                {
                    Node lane = nodeCursor.Node;
                    LaneKey descriptor = (LaneKey)nodeMap.Get(lane);
                    if (descriptor.ComputedLaneIndex < 0)
                    {
                        INodeLayout info = graph.bmkfmoraoiatd(lane);
                        info.SetSize(info.Width, laneHeight);
                        info.SetLocation(maxRight + spacing, top);
                        maxRight = info.X + info.Width;
                    }
                    nodeCursor.Next();
                }
            }
        }

        /// <summary>
        /// Compares two lane nodes by their LaneKeys in the map, which order them by the horizontal
        /// centers held in their NodeOrderKeys.
        /// </summary>
        private sealed class DataProviderComparer : IComparer
        {
            private readonly DataMap map;

            public DataProviderComparer(DataMap A_0)
            {
                this.map = A_0;
            }

            public int Compare(object o1, object o2)
            {
                IComparable l = (IComparable)this.map.Get(o1);
                IComparable m = (IComparable)this.map.Get(o2);
                return l.CompareTo((object)m);
            }
        }

        /// <summary>
        /// Reports the lane's own parent id for a node whose parent is a lane, so such nodes no
        /// longer appear to be inside the hidden lane group. All other parent ids pass through
        /// unchanged.
        /// </summary>
        private sealed class ParentNodeDataProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
        {
            private readonly IDataAccessor parentIdDp;
            private readonly DataMap nodesById;
            private readonly NodeList lanes;

            public ParentNodeDataProvider(IDataAccessor A_0, DataMap A_1, NodeList A_2)
            {
                this.parentIdDp = A_0;
                this.nodesById = A_1;
                this.lanes = A_2;
            }

            public override object Get(object dataHolder)
            {
                object g = this.parentIdDp.Get(dataHolder);
                object h = this.nodesById.Get(g);
                if (this.lanes.Contains(h))
                {
                    return this.parentIdDp.Get(h);
                }
                else
                {
                    return g;
                }
            }
        }
    }
}
