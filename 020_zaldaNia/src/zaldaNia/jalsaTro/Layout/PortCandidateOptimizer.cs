/*
 * Runs an optional core layout stage, then moves each edge's source and target end onto the point
 * returned by the object that the intersection calculator data providers give for that edge,
 * unless the end has a strong port constraint. For each end it derives a unit direction from the
 * neighbouring path point towards the current end point and asks that object for a candidate point
 * relative to the node center. When the candidate lies off the line of that last segment, the old
 * end point is kept as an extra path point so the segment's direction does not change.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Runs the core layouter and then moves the edge end points onto the node outlines
    /// given by the intersection calculators, inserting a bend where the direction of the
    /// edge end would change otherwise.
    /// </summary>
    public class PortCandidateOptimizer : CoreDelegatingLayouter, ILayouter {
        
        /// <summary>
        /// Per-axis tolerance used only by ArePointsClose. It is separate from the much smaller
        /// local epsilon in AssignPortCandidates.
        /// </summary>
        protected double Eps = 0.2;

        /// <summary>
        /// Creates a new instance of PortCandidateOptimizer without a core layouter.
        /// </summary>
        public PortCandidateOptimizer() 
            : base((ILayoutStage)null) { }

        /// <summary>
        /// creates a new instance of PortCandidateOptimizer with the given core layouter.
        /// </summary>
        public PortCandidateOptimizer(ILayoutStage core) : base(core) { }


        /// <summary>
        /// Overwritten to check the core layouter.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            if (graph == null) return false;
            // Without a core stage only the port reassignment runs, which can handle any non-null
            // graph.
            if (CoreLayouter == null) 
				return true;
            return CoreLayouter.CanLayout(graph);
        }

        public override void PerformLayout(LayoutGraph graph)
        {
            ILayoutStage core = CoreLayouter;
            // The core runs first so the end points are adjusted on its final routing.
            if (core != null)
                core.PerformLayout(graph);
            AssignPortCandidates(graph);
        }

        protected virtual void AssignPortCandidates(LayoutGraph graph)
        {
            // Lower bound for the segment length and for the perpendicular deviation; below it no
            // direction or bend is derived.
            double epsilon = 0.001;
            IDataAccessor edgeSourcePathBoundsProvider = graph.GetDataProvider(IntersectionCalculatorKeys.SourceIntersectionCalculatorDpKey);
            IDataAccessor edgeTargetPathBoundsProvider = graph.GetDataProvider(IntersectionCalculatorKeys.TargetIntersectionCalculatorDpKey);
            IDataAccessor edgeSourcePortConstraintProvider = graph.GetDataProvider(ConverterDataKeys.SourcePortConstraintDpKey);
            IDataAccessor edgeTargetPortConstraintProvider = graph.GetDataProvider(ConverterDataKeys.TargetPortConstraintDpKey);
            EdgeCursor edgeCursor = graph.CreateEdgeCursor();
            while (edgeCursor.Ok)
            {
                Edge edge = edgeCursor.Edge;
                Polyline polyline = graph.GetPath(edge);
                ILabelPlacer edgePathBounds = null;
                // Ends with a strong port constraint keep their position; a missing provider or an
                // edge without a value also leaves the end untouched.
                if (edgeSourcePathBoundsProvider != null && !IsStrongConstraint(edgeSourcePortConstraintProvider, edge))
                    edgePathBounds = (ILabelPlacer)edgeSourcePathBoundsProvider.Get(edge);

                if (edgePathBounds != null)
                {
                    Node node = edge.Source;
                    Point2D firstPathPointLocation;
                    // With no path points the opposite end point stands in as the neighbour, so
                    // the direction runs along the straight edge.
                    if (polyline.GetPointCount() <= 0)
                        firstPathPointLocation = graph.GetTargetPointAbs(edge);
                    else
                        firstPathPointLocation = polyline.GetPoint(0);

                    Point2D sourcePoint = graph.GetSourcePointAbs(edge);
                    double sourceX = sourcePoint.XValue;
                    double sourceY = sourcePoint.YValue;
                    // The vector points from the first path point towards the source, i.e. into
                    // the node. Example: source (10,0), first point (10,50) gives (0,-50), length
                    // 50, unit (0,-1).
                    double vx = sourceX - firstPathPointLocation.XValue;
                    double vy = sourceY - firstPathPointLocation.YValue;
                    double v = Math.Sqrt(vx*vx + vy*vy);
                    // A degenerate segment shorter than epsilon has no usable direction, so the
                    // end is skipped.
                    if (v > epsilon)
                    {
                        vx /= v;
                        vy /= v;

                        Point2D center = graph.GetCenter(node);
                        Point2D candidatePoint = edgePathBounds.GetCandidatePoint(
                                    graph.GetFrame(node),
                                    sourceX - center.XValue,
                                    sourceY - center.YValue,
                                    vx,
                                    vy
                                );
                        // A candidate within Eps of the current end in both x and y counts as
                        // unchanged.
                        if (candidatePoint != null
                            && !ArePointsClose(center.XValue + candidatePoint.XValue, center.YValue + candidatePoint.YValue, sourceX, sourceY))
                        {
                            // Cross product of the unit direction with the vector from the first
                            // path point to the candidate, i.e. its signed distance from the
                            // segment's line. With the example above and a candidate at (12,0):
                            // -1*(12-10) - 0*(0-50) = -2, so a bend is needed.
                            double deviation = vy * (center.XValue + candidatePoint.XValue - firstPathPointLocation.XValue)
                                               - vx * (center.YValue + candidatePoint.YValue - firstPathPointLocation.YValue);
                            if (Math.Abs(deviation) > epsilon)
                            {
                                // AddPoint only grows the polyline by one; the loop then shifts
                                // every point one index up and index 0 takes the old source point.
                                // Example: [A,B] becomes [A,B,S], then [A,A,B], then [S,A,B].
                                polyline.AddPoint(sourcePoint.XValue, sourcePoint.YValue);
                                for (int i = polyline.GetPointCount() - 1; i > 0; i--)
                                {
                                    Point2D previousPoint = polyline.GetPoint(i - 1);
                                    polyline.SetPoint(i, previousPoint.XValue, previousPoint.YValue);
                                }
                                polyline.SetPoint(0, sourcePoint.XValue, sourcePoint.YValue);
                            }
                            // The candidate point is already relative to the node center, so it is
                            // set as a relative port.
                            graph.SetSourcePointRel(edge, candidatePoint);
                        }
                    }
                }

                edgePathBounds = null;
                if (edgeTargetPathBoundsProvider != null && !IsStrongConstraint(edgeTargetPortConstraintProvider, edge))
                    edgePathBounds = (ILabelPlacer)edgeTargetPathBoundsProvider.Get(edge);

                if (edgePathBounds != null)
                {
                    Point2D lastPathPointLocation;
                    // Mirror of the source case; the last path point, or the source point when
                    // there are none, is the neighbour.
                    if (polyline.GetPointCount() <= 0)
                        lastPathPointLocation = graph.GetSourcePointAbs(edge);
                    else
                        lastPathPointLocation = polyline.GetPoint(polyline.GetPointCount() - 1);

                    Point2D targetPoint = graph.GetTargetPointAbs(edge);
                    double targetX = targetPoint.XValue;
                    double targetY = targetPoint.YValue;
                    double vx = targetX - lastPathPointLocation.XValue;
                    double vy = targetY - lastPathPointLocation.YValue;
                    double v = Math.Sqrt(vx*vx + vy*vy);
                    if (v > epsilon)
                    {
                        vx /= v;
                        vy /= v;

                        Node node = edge.Target;
                        Point2D center = graph.GetCenter(node);
                        Point2D candidatePoint = edgePathBounds.GetCandidatePoint(
                                    graph.GetFrame(node),
                                    targetX - center.XValue,
                                    targetY - center.YValue,
                                    vx,
                                    vy
                                );
                        if (candidatePoint != null
                            && !ArePointsClose(center.XValue + candidatePoint.XValue, center.YValue + candidatePoint.YValue, targetX, targetY))
                        {
                            double deviation = vy * (center.XValue + candidatePoint.XValue - lastPathPointLocation.XValue)
                                               - vx * (center.YValue + candidatePoint.YValue - lastPathPointLocation.YValue);
                            if (Math.Abs(deviation) > epsilon)
                            {
                                // Appending the old target point at the end keeps the last
                                // segment's direction; no shifting is needed on this side.
                                polyline.AddPoint(targetPoint.XValue, targetPoint.YValue);
                            }
                            graph.SetTargetPointRel(edge, candidatePoint);
                        }
                    }
                }

                edgeCursor.Next();
            }
        }

        protected virtual bool ArePointsClose(double x1, double y1, double x2, double y2)
        {
            // Both coordinate differences must be strictly below Eps; for example, with Eps 0.2, a
            // difference of exactly 0.2 in either axis is not close.
            return System.Math.Abs( x1-x2) < Eps && System.Math.Abs((y1-y2)) < Eps;
        }
        
        internal virtual bool IsStrongConstraint(IDataAccessor dataProvider, Edge edge)
        {
            if (dataProvider != null)
            {
                // Any value that is not a PortConstraint, including null, counts as not strong.
                if (dataProvider.Get(edge) is PortConstraint)
                    return ((PortConstraint) dataProvider.Get(edge)).Strong;
            }
            return false;
        }
    }
}
