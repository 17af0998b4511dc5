using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Tree
{


    /// <summary>
    /// A layout style for tree structures that arranges the subtrees of a node
    /// in rows, so that the arrangement approximates a given aspect ratio.
    /// The distances between the subtrees and the alignment of the rows
    /// can be configured.
    /// </summary>
    public class FoldingTreeLayouter : AbstractTreeLayouter, IOrderedSubtreePlacer
    {

        /// <summary>
        /// Creates a layout style with an aspect ratio of one and a distance of 40
        /// between the subtrees.
        /// </summary>
        public FoldingTreeLayouter() :
            this(false, 1, ContentAlignment.Leading, 40, 40)
        { }

        /// <summary>
        /// Field initialisers give both distances 40 before any constructor body runs; the
        /// constructor then overwrites them with its arguments.
        /// </summary>
        private bool horizontal;
        private double aspectRatio;
        private double horizontalDistance = 40;
        private double verticalDistance = 40;
        private sbyte fillStyle;

        /// <summary>
        /// Creates a new folding tree layout style.
        /// </summary>
        public FoldingTreeLayouter(bool horizontal, double aspectRatio,
                ContentAlignment fillStyle, double horizontalDistance, double verticalDistance)
        {
            this.horizontal = horizontal;
            this.horizontalDistance = horizontalDistance;
            this.verticalDistance = verticalDistance;
            // Assigned through the property so a ratio of zero or below throws here instead of
            // reaching the row arrangement.
            this.AspectRatio = aspectRatio;
            this.Style = fillStyle;
        }

        protected override sbyte ComputeChildRank(Node child)
        {
            // Rank 0 for horizontal rows and 3 otherwise; the value depends only on the
            // orientation, never on the child itself.
            return horizontal ? (sbyte)0 : (sbyte)3;
        }

        protected override SubtreeShape LayoutSubtree(Node localRoot, ConnectorSide parentConnectorDirection)
        {
            double hd_2 = horizontalDistance * 0.5;
            double vd_2 = verticalDistance * 0.5;

            // Bends are removed before routing, so this node's edges keep no route from an earlier
            // pass.
            graph.RemoveBends(localRoot);

            SubtreeShape shape = GetNodeInfo(localRoot);

            if (localRoot.OutDegree != 0)
            {
                // One slot per out edge, filled in out-edge order; the placement loop below reads
                // the slots in the same order, so the two loops must walk the edges identically.
                RectangleBase.Double[] childSizes = new RectangleBase.Double[localRoot.OutDegree];
                RectangleBase.Double size = new RectangleBase.Double();
                {
                    int i = 0;
                    for (Edge adj = localRoot.FirstOutEdge; adj != null; adj = adj.NextOutEdge)
                    {
                        Node child = adj.Target;
                        SubtreeShape childShape = GetSubtreeInfo(child);
                        IEdgeLayout edgeLayout = graph.GetEdgeLayout(adj);
                        edgeLayout.ClearPoints();
                        RectangleBase childBBox = childShape.Bounds;
                        if (horizontal)
                        {
                            // Each slot is the subtree box grown by one full spacing on each axis.
                            // For example, a 100 by 60 subtree with both distances 40 takes a 140
                            // by 100 slot.
                            childSizes[i++] = new RectangleBase.Double(0, 0, childBBox.Width + horizontalDistance,
                                childBBox.Height + verticalDistance);
                        }
                        else
                        {
                            // Vertical mode swaps the axes, so the same row routine can be used
                            // and its result is read back with x and y exchanged.
                            childSizes[i++] = new RectangleBase.Double(0, 0, childBBox.Height + verticalDistance,
                                childBBox.Width + horizontalDistance);
                        }
                    }
                }

                if (horizontal)
                {
                    LayoutTool.ArrangeRectangleRows(childSizes, size, aspectRatio, (TextAlignment)fillStyle);
                }
                else
                {
                    // With swapped axes the target ratio is inverted as well. For example, a ratio
                    // of 2 is passed on as 0.5.
                    LayoutTool.ArrangeRectangleRows(childSizes, size, 1 / aspectRatio, (TextAlignment)fillStyle);
                }

                if (horizontal)
                {
                    // Moves the root so its right and bottom edges sit half a spacing before the
                    // start of the arranged area.
                    shape.Move(-shape.MaxX + size.X - hd_2, -shape.MaxY + size.Y - vd_2);
                }
                else
                {
                    shape.Move(-shape.MaxX + size.Y - hd_2, -shape.MaxY + size.X - vd_2);
                }

                {
                    int i = 0;
                    for (Edge adj = localRoot.FirstOutEdge; adj != null; adj = adj.NextOutEdge)
                    {
                        Node child = adj.Target;
                        SubtreeShape childShape = GetSubtreeInfo(child);
                        RectangleBase.Double childSize = childSizes[i++];

                        if (horizontal)
                        {
                            // The half spacing offsets each subtree inside its slot, so
                            // neighbouring slots leave a full spacing between the subtrees.
                            childShape.Move(-childShape.MinX + childSize.x + hd_2,
                                -childShape.MinY + childSize.y + vd_2);
                        }
                        else
                        {
                            childShape.Move(-childShape.MinX + childSize.y + hd_2,
                                -childShape.MinY + childSize.x + vd_2);
                        }

                        //update route
                        IEdgeLayout edgeLayout = graph.GetEdgeLayout(adj);

                        //reset
                        edgeLayout.ClearPoints();

                        if (horizontal)
                        {
                            // The edge leaves the root along its source x, turns at the top of the
                            // child's slot and runs to the child's connector.
                            edgeLayout.AddPoint(graph.GetSourcePointAbs(adj).XValue, childSize.y);
                            edgeLayout.AddPoint(childShape.ConnectorX, childSize.y);
                        }
                        else
                        {
                            // In vertical mode the turn lies at the slot's x position, because the
                            // slot axes are swapped.
                            edgeLayout.AddPoint(childSize.y, graph.GetSourcePointAbs(adj).YValue);
                            edgeLayout.AddPoint(childSize.y, childShape.ConnectorY);
                        }

                        childShape.WriteBendPointsToPath(edgeLayout);
                        childShape.AddEdgePathBorders(graph, adj);
                        // The root shape takes over the child's border lines, so later placement
                        // at the next level up sees the whole subtree.
                        shape.CopyBorderLinesFrom(childShape);
                    }
                }
            }

            if (localRoot.InDegree > 0)
            {
                // Only the first incoming edge is read; the code assumes a tree, where each node
                // has a single parent edge.
                Point2D entryPoint = graph.GetLastPoint(localRoot.FirstInEdge);

                // Only the top and left connector sides get a bend half a spacing outside the
                // shape; any other side adds no bend.
                switch (parentConnectorDirection)
                {

                    case ConnectorSide.Top:
                        shape.AddBendPoint(entryPoint.XValue, shape.MinY - vd_2);
                        shape.AddBendsToBorders();
                        break;

                    case ConnectorSide.Left:
                        shape.AddBendPoint(shape.MinX - hd_2, entryPoint.YValue);
                        shape.AddBendsToBorders();
                        break;
                }
            }

            return shape;
        }

        /// <summary>
        /// Gets or sets whether the subtrees are arranged in horizontal rows.
        /// </summary>
        /// <remarks>
        /// <p>The default value is <c>false</c>.
        /// </p></remarks>
        public virtual bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; }
        }

        /// <summary>
        /// Gets or sets the vertical distance between a node and its child nodes.
        /// </summary>
        public virtual double VerticalDistance
        {
            get { return verticalDistance; }
            set { verticalDistance = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal distance between nodes on the same layer.
        /// </summary>
        public virtual double HorizontalDistance
        {
            get { return horizontalDistance; }
            set { horizontalDistance = value; }
        }

        /// <summary>
        /// Gets or sets aspect ratio for the arrangement of trees.
        /// </summary>
        /// <value>
        /// The default aspect ratio is 1. The value must be greater than 0.
        /// </value>
        public virtual double AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                // Zero or a negative value is rejected because the vertical mode divides by this
                // ratio.
                if (value <= 0)
                    throw new ArgumentException();
                this.aspectRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment used for the rows of subtrees.
        /// </summary>
        public virtual ContentAlignment Style
        {
            get { return (ContentAlignment)fillStyle; }
            set { fillStyle = (sbyte)value; }
        }



        public virtual IComparer GetChildComparer()
        {
            // The comparer orders along the axis opposite to the row direction, matching the swap
            // in the layout above.
            return new TreeEdgeRouter.EdgeOrderComparer(!Horizontal);
        }
    }
}
