/*
 * Pulls the first and last point of each edge path into the boxes of the edge's source and target
 * nodes. PerformLayout visits every edge from each of its end nodes, fixes the path end that
 * belongs to that node through FixBeginning or FixEnding, and writes the path back with SetPath.
 * Both fixes leave a point that is already inside the box where it is. They move a point outside
 * the box onto the nearest point of the box through NeighbourFix. CanLayout defers to the core
 * layouter only when one is set.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Moves the first and the last point of each edge path into the bounds of
    /// the source and the target node.
    /// </summary>
    public class BoundsEdgeClipper : CoreDelegatingLayouter
    {
        /// <summary>
        /// Determines whether the specified graph can be handled.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <returns>
        /// <code>true</code> if there is no core layouter or it can handle the graph; otherwise, <code>false</code>.
        /// </returns>
        public override bool CanLayout(LayoutGraph graph)
        {
            // With no core layouter set, any graph is accepted.
            ILayoutStage coreLayouter = CoreLayouter;
            return coreLayouter == null || coreLayouter.CanLayout(graph);
        }

        /// <summary>
        /// Does the layout.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        public override void PerformLayout(LayoutGraph graph)
        {
            for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                // Edges reached here may have this node as source, as target or as both, so each
                // end is fixed only at its own node, and a self-loop gets both fixes in one visit.
                for (IEdgeCursor ec = node.CreateEdgeCursor(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    DoublyLinkedList path = graph.GetFullPathPoints(edge);
                    if (edge.Source == node)
                    {
                        FixBeginning(graph, node, path);
                    }
                    if (edge.Target == node)
                    {
                        FixEnding(graph, node, path);
                    }
                    // The path is stored even when neither end moved.
                    graph.SetPath(edge, path);
                }
            }
        }

        private static void FixBeginning(LayoutGraph graph, Node sourceNode, DoublyLinkedList path)
        {
            LinkedNode firstCell = path.GetCell(0);
            Point2D firstBend = (Point2D) firstCell.Info;
            INodeLayout sourceNodeBounds = graph.GetLayout(sourceNode);

            // Bounds are inclusive, so a first point lying exactly on the border counts as inside
            // and stays where it is.
            if (!(firstBend.Y >= sourceNodeBounds.Y &&
                  firstBend.Y <= sourceNodeBounds.Y + sourceNodeBounds.Height &&
                  firstBend.X >= sourceNodeBounds.X &&
                  firstBend.X <= sourceNodeBounds.X + sourceNodeBounds.Width))
            {
                NeighbourFix(sourceNodeBounds, firstCell);
            }
        }

        private static void FixEnding(LayoutGraph graph, Node targetNode, DoublyLinkedList path)
        {
            // The last cell holds the path's final point, which is the end that belongs to the
            // target node.
            LinkedNode lastCell = path.GetCell(path.Count-1);
            Point2D lastBend = (Point2D) lastCell.Info;
            INodeLayout targetNodeBounds = graph.GetLayout(targetNode);

            if (!(lastBend.Y >= targetNodeBounds.Y &&
                  lastBend.Y <= targetNodeBounds.Y + targetNodeBounds.Height &&
                  lastBend.X >= targetNodeBounds.X &&
                  lastBend.X <= targetNodeBounds.X + targetNodeBounds.Width))
            {
                NeighbourFix(targetNodeBounds, lastCell);
            }
        }

        /// <summary>
        /// Clamps the point into the box axis by axis, and each test sees the result of the one
        /// before. The new point is written into the linked cell, so the path list changes in
        /// place. Example: for a box at (0,0) of size 10×10 and the point (15,-3), Y below 0 gives
        /// (15,0), then X above 10 gives (10,0), the nearest box corner.
        /// </summary>
        private static void NeighbourFix(INodeLayout bounds, LinkedNode cell)
        {
            Point2D point = (Point2D) cell.Info;
            if (point.Y < bounds.Y)
            {
                point = new Point2D(point.XValue, bounds.Y);
                cell.Info = point;
            }
            if (point.X < bounds.X)
            {
                point = new Point2D(bounds.X, point.YValue);
                cell.Info = point;
            }
            if (point.Y > bounds.Y + bounds.Height)
            {
                point = new Point2D(point.XValue, bounds.Y + bounds.Height);
                cell.Info = point;
            }
            if (point.X > bounds.X + bounds.Width)
            {
                point = new Point2D(bounds.X + bounds.Width, point.YValue);
                cell.Info = point;
            }
        }
    }
}
