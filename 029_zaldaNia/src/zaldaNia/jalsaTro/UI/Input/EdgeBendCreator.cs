using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Inserts bends into the path of a single edge by splitting the segment closest to a location.
    /// </summary>
    /// <remarks>
    /// When an orthogonally edited edge is split, two bends are inserted so that the path stays orthogonal.
    /// </remarks>
    public class EdgeBendCreator : IEdgeSegmentLocator
    {
        /// <summary>
        /// A locator that creates no bends.
        /// </summary>
        public static readonly IEdgeSegmentLocator NoBends = BendCreators.NoBends;

        private readonly IEdge edge;

        /// <param name="edge"> The edge whose path
        ///  to edit.
        /// </param>
        public EdgeBendCreator(IEdge edge)
        {
            this.edge = edge;
        }

        /// <summary>
        /// Inserts bends at the segment closest to the given location and returns the index of the bend to drag.
        /// </summary>
        /// <param name="context"> The context.
        /// </param>
        /// <param name="graph"> The graph.
        /// </param>
        /// <param name="edge">  The edge to edit.
        /// </param>
        /// <param name="location"> The location.
        /// </param>
        /// <returns> The bend index or -1 if the edge is not the one of this instance or has no segment.</returns>
        public int GetInsertionIndex(
            IInputModeContext context,
            IGraph graph,
            IEdge edge,
            PointD location)
        {
            // Only the edge given to the constructor is edited; for any other edge nothing is
            // inserted.
            if (edge != this.edge)
            {
                return -1;
            }

            int result = -1;
            double minDist = double.MaxValue;
            // Duplicate points are removed from the path first, so segment indices refer to
            // segments with length.
            OrthogonalPolyline nodup = new OrthogonalPolyline(edge.Bends, edge.SourcePort.Location, edge.TargetPort.Location);
            for (int i = 0; i < nodup.Count - 1; i++)
            {
                IPoint l1 = nodup[i];
                IPoint l2 = nodup[i + 1];
                double d = location.GetDistanceToSegment(l1.ToPointD(), l2.ToPointD());
                if (d < minDist)
                {
                    result = i;
                    minDist = d;
                }
            }
            // Stays -1 when the path has fewer than two points.
            if (result <= -1)
            {
                return -1;
            }

            PointD intersectionPoint = location.ClosestPointOnSegment(nodup[result].ToPointD(), nodup[result + 1].ToPointD());
            if (context != null && context.ParentInputMode is CreateBendInputMode
                && ((CreateBendInputMode)context.ParentInputMode).SplitOrthogonalSegment)
            {
                OrthogonalEdgeEditingInputMode orthogonalMode = context.Get<OrthogonalEdgeEditingInputMode>();
                if (orthogonalMode != null && orthogonalMode.OrthogonalEdgeEditing
                    && orthogonalMode.ShouldEditOrthogonally(context, edge))
                {
                    // The new bends are placed on the split segment's own lines so that the path
                    // stays orthogonal.
                    SegmentOrientation orientation = orthogonalMode.GetSegmentOrientation(edge, result);
                    if (orientation != SegmentOrientation.NonOrthogonal)
                    {
                        PointD minDist1 = nodup[result].ToPointD();
                        PointD minDist2 = nodup[result + 1].ToPointD();
                        // A horizontal segment gets two bends at the split point's X, one at each
                        // end's Y; together they make a vertical jog that can be dragged.
                        if (orientation == SegmentOrientation.Horizontal)
                        {
                            graph.AddBend(edge, result, new PointD(intersectionPoint.X, minDist1.Y));
                            graph.AddBend(edge, result + 1, new PointD(intersectionPoint.X, minDist2.Y));

                            // If the source end cannot be moved, the returned bend must not be the
                            // one next to the source port, so the later bend is used.
                            if (result == 0 && !orthogonalMode.IsEndpointEditable(edge, true))
                            {
                                return result + 1;
                            }
                            // This compares against the bend count before both insertions. The test
                            // is true only when the split segment was the last one and the target
                            // end cannot be moved.
                            if (result == edge.Bends.Count - 2 && !orthogonalMode.IsEndpointEditable(edge, false))
                            {
                                return result;
                            }
                            // Returns the bend on the side nearer to the split point; when both
                            // are equally far, the second one is chosen.
                            return Math.Abs(intersectionPoint.X - minDist1.X) < Math.Abs(intersectionPoint.X - minDist2.X)
                                       ? result
                                       : result + 1;
                        }
                        else
                        {
                            graph.AddBend(edge, result, new PointD(minDist1.X, intersectionPoint.Y));
                            graph.AddBend(edge, result + 1, new PointD(minDist2.X, intersectionPoint.Y));

                            if (result == 0 && !orthogonalMode.IsEndpointEditable(edge, true))
                            {
                                return result + 1;
                            }
                            if (result == edge.Bends.Count - 2 && !orthogonalMode.IsEndpointEditable(edge, false))
                            {
                                return result;
                            }
                            return Math.Abs(intersectionPoint.Y - minDist1.Y) < Math.Abs(intersectionPoint.Y - minDist2.Y)
                                       ? result
                                       : result + 1;
                        }
                    }
                }
            }
            // Non-orthogonal segments, or modes that do not split orthogonally, get a single bend
            // at the closest point.
            graph.AddBend(edge, result, intersectionPoint);
            return result;
        }
    }
}
