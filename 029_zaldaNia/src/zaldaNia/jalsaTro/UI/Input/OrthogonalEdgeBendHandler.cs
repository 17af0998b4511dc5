/*
 * Classifies each segment of an edge path as horizontal, vertical or non-orthogonal, and removes
 * bends that orthogonal editing no longer needs. Orientation comes from the polyline of source
 * port, bends and target port, with a tolerance of 0.01 on each axis. A segment without length
 * borrows its orientation from a neighbouring segment. Resetting an edge repeatedly removes bends
 * at zero-length segments and bends between two parallel segments until a pass removes nothing.
 * CanRemoveBend is asked before each removal.
 */
using System;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Provides the orientation of edge segments and removes bends that are not needed
    /// for an orthogonal edge path.
    /// </summary>
    public class OrthogonalEdgeBendHandler : IOrthogonalEdgeEditor
    {
        /// <summary>
        /// OrthogonalEdgeBendHandler declares no fields, so this one shared instance can serve any
        /// edge.
        /// </summary>
        internal static readonly IOrthogonalEdgeEditor Instance = new OrthogonalEdgeBendHandler();

        /// <summary>
        /// Returns the orientation of the segment with the given index.
        /// </summary>
        public virtual SegmentOrientation GetSegmentOrientation(IInputModeContext inputModeContext, IEdge edge, int segmentIndex)
        {
            return ComputeSegmentOrientation(edge, segmentIndex);
        }

        internal static SegmentOrientation ComputeSegmentOrientation(IEdge edge, int segmentIndex)
        {
            OrthogonalPolyline nodup = new OrthogonalPolyline(edge.Bends, edge.SourcePort.Location, edge.TargetPort.Location);
            // Segment i runs from polyline point i to point i + 1, so segmentIndex must lie
            // between 0 and the segment count minus one.
            SegmentOrientation? orientation = GetOrientation(nodup[segmentIndex + 1].ToPointD() - nodup[segmentIndex].ToPointD());
            if (orientation.HasValue)
            {
                return orientation.Value;
            }

            // a segment without length takes its orientation from the closest segment with length:
            // perpendicular at an odd distance, parallel at an even distance
            int distance = 1;
            // Example: segments 0 and 1 have no length and segment 2 is vertical. The loop reaches
            // i = 2 at distance 2, which is even, so segment 0 is reported vertical. A
            // non-orthogonal segment ahead only stops this search and leaves the decision to the
            // backward search.
            for (int i = segmentIndex + 1; i < nodup.Count - 1; i++, distance++)
            {
                SegmentOrientation? next = GetOrientation(nodup[i + 1].ToPointD() - nodup[i].ToPointD());
                if (next == SegmentOrientation.NonOrthogonal)
                {
                    break;
                }
                if (next.HasValue)
                {
                    return (next == SegmentOrientation.Vertical) == (distance % 2 == 0)
                               ? SegmentOrientation.Vertical
                               : SegmentOrientation.Horizontal;
                }
            }

            distance = 1;
            // Looking backward, the loop runs down to index 0, so the first segment is also used
            // as a reference.
            for (int i = segmentIndex - 1; i >= 0; i--, distance++)
            {
                SegmentOrientation? previous = GetOrientation(nodup[i + 1].ToPointD() - nodup[i].ToPointD());
                // Unlike the forward search, a non-orthogonal segment behind decides the result
                // directly.
                if (previous == SegmentOrientation.NonOrthogonal)
                {
                    return SegmentOrientation.NonOrthogonal;
                }
                if (previous.HasValue)
                {
                    return (previous == SegmentOrientation.Vertical) == (distance % 2 == 0)
                               ? SegmentOrientation.Vertical
                               : SegmentOrientation.Horizontal;
                }
            }
            // Reached when no segment around this one has length, or when the forward search
            // stopped at a non-orthogonal segment and nothing behind has length.
            return SegmentOrientation.NonOrthogonal;
        }

        // null for a segment without length
        private static SegmentOrientation? GetOrientation(PointD delta)
        {
            // Examples: a delta of (0.005, 3) is vertical, (0.005, 0.005) has no length and gives
            // null, and (2, 3) is non-orthogonal.
            if (Math.Abs(delta.X) < 0.01)
            {
                if (Math.Abs(delta.Y) > 0.01)
                {
                    return SegmentOrientation.Vertical;
                }
                return null;
            }
            if (Math.Abs(delta.Y) < 0.01)
            {
                if (Math.Abs(delta.X) > 0.01)
                {
                    return SegmentOrientation.Horizontal;
                }
                return null;
            }
            return SegmentOrientation.NonOrthogonal;
        }

        public virtual bool IsEndpointEditable(IInputModeContext inputModeContext, IEdge edge, bool sourceEnd)
        {
            return false;
        }

        public virtual bool CanEditEdge(IInputModeContext inputModeContext, IEdge edge)
        {
            return true;
        }

        public virtual void ResetBends(IInputModeContext inputModeContext, IGraph graph, IEdge edge)
        {
            CleanUpBends(inputModeContext, edge);
        }

        private void CleanUpBends(IInputModeContext context, IEdge edge)
        {
            IGraph graph = GraphExtensions.GetGraph(context);
            OrthogonalEdgeEditingInputMode editingMode = context.Get<OrthogonalEdgeEditingInputMode>();
            if (graph != null)
            {
                int removed;
                // Either step can leave new zero-length or parallel segments for the other step,
                // so passes repeat until one removes no bend. The loop ends because the bend count
                // only shrinks. With no graph in the context, nothing is removed.
                do
                {
                    int count = edge.Bends.Count;
                    RemoveDuplicateBends(context, edge, graph);
                    RemoveBendsBetweenParallelSegments(context, editingMode, edge, graph);
                    removed = count - edge.Bends.Count;
                } while (removed > 0);
            }
        }

        private void RemoveBendsBetweenParallelSegments(IInputModeContext context, OrthogonalEdgeEditingInputMode editingMode, IEdge edge, [NotNull] IGraph graph)
        {
            if (edge.Bends.Count == 0)
            {
                return;
            }
            int i = 0;
            // Bend i joins segment i and segment i + 1. An edge with n bends has n + 1 segments,
            // so i + 1 is always a valid segment index.
            while (i < edge.Bends.Count)
            {
                SegmentOrientation o1;
                SegmentOrientation o2;
                // Without an editing mode in the context, this handler's own overridable
                // orientation method is used.
                if (editingMode == null)
                {
                    o1 = GetSegmentOrientation(context, edge, i);
                    o2 = GetSegmentOrientation(context, edge, i + 1);
                }
                else
                {
                    o1 = editingMode.GetSegmentOrientation(edge, i);
                    o2 = editingMode.GetSegmentOrientation(edge, i + 1);
                }
                bool parallel = (o1 == SegmentOrientation.Horizontal && o2 == SegmentOrientation.Horizontal)
                                || (o1 == SegmentOrientation.Vertical && o2 == SegmentOrientation.Vertical);
                // Two horizontal or two vertical segments in a row make bend i redundant. After a
                // removal the later bends shift down by one, so i is not advanced and the new bend
                // i is checked against the merged segment.
                if (parallel)
                {
                    IBend bend = edge.Bends[i];
                    if (CanRemoveBend(context, bend))
                    {
                        graph.Remove(bend);
                        continue;
                    }
                }
                i++;
            }
        }

        private void RemoveDuplicateBends(IInputModeContext context, IEdge edge, [NotNull] IGraph graph)
        {
            if (edge.Bends.Count == 0)
            {
                return;
            }
            int i = 0;
            // i runs up to Bends.Count so that the last segment, which ends at the target port, is
            // tested too. The Count > 0 test stops the loop once every bend is gone.
            while (edge.Bends.Count > 0 && i <= edge.Bends.Count)
            {
                PointD sourcePoint = i == 0
                                         ? edge.SourcePort.Location.ToPointD()
                                         : edge.Bends[i - 1].Location.ToPointD();
                PointD targetPoint = i == edge.Bends.Count
                                         ? edge.TargetPort.Location.ToPointD()
                                         : edge.Bends[i].Location.ToPointD();
                PointD delta = sourcePoint - targetPoint;
                if (Math.Abs(delta.X) < 0.01 && Math.Abs(delta.Y) < 0.01)
                {
                    // For the last segment, which ends at the target port, bend i - 1 is removed
                    // instead. Example: with the source at (0,0) and a single bend at (0,0), i = 0
                    // finds no length and removes that bend.
                    IBend bend = i < edge.Bends.Count ? edge.Bends[i] : edge.Bends[i - 1];
                    if (CanRemoveBend(context, bend))
                    {
                        graph.Remove(bend);
                        continue;
                    }
                }
                // A bend that CanRemoveBend refuses is passed over by advancing i, so the loop
                // still ends.
                i++;
            }
        }

        /// <summary>
        /// Removal is always allowed here. A subclass can override this to keep chosen bends in
        /// both cleanup steps.
        /// </summary>
        protected virtual bool CanRemoveBend([NotNull] IInputModeContext context, [NotNull] IBend bendToRemove)
        {
            return true;
        }
    }
}
