/*
 * Places a port along its owning edge's path by a ratio of the path's total length, and turns a
 * point back into such a ratio. GetLocation guards against re-entrant evaluation of the same port
 * with a per-thread set, then CalculateLocation uses FindSegment to map the ratio to a segment
 * index and a fraction within it before interpolating. CreateParameter goes the other way: it
 * projects the point onto each segment through ProjectOnSegment, keeps the closest projection, and
 * divides its arc length by the total path length. Parameters are Parameter objects bound to this
 * model, with setters used only by their constructor, and ParameterConverter writes them to markup
 * as PathRatioParameterExtension.
 */
namespace zaldaNia.Graph.PortLocationModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using zaldaNia.Geometry;
    using zaldaNia.GraphML;
    using zaldaNia.Graph;
    using zaldaNia.Markup.Common;
    using zaldaNia.Utils;

    /// <summary>
    /// Defines a model for a <see cref="IPort"/>'s location that uses an <see cref="IEdge"/> path's location and a ratio parameter to determine a relative position of the <see cref="IPort"/> along the <see cref="IEdge"/>'s path.
    /// </summary>
    [GraphML(Name = "EdgePathPortLocationModel")]
    [SingletonSerialization]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public sealed class EdgePathPortLocationModel : IPortLocationModel, ILookup
    {
        /// <summary>
        /// <see cref="EdgePathPortLocationModel"/> instance.
        /// </summary>
        [GraphML(Name = "Instance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [UsedImplicitly]
        public static readonly EdgePathPortLocationModel Instance = new EdgePathPortLocationModel();

        /// <inheritdoc cref="IPortLocationModel"/>
        public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
        {
            // A non-null parameter of another type makes this cast throw.
            Parameter param = (Parameter)parameter;
            var tl = port.Owner as IEdge;
            if (tl == null)
            {
                return PointD.Origin;
            }

            // If computing the path leads back to this same port on the same thread, the nested
            // call finds the port in the set and returns the origin instead of recursing.
            if (portsInProgress == null)
            {
                portsInProgress = new HashSet<IPort> { port };
            }
            else
            {
                if (portsInProgress.Contains(port))
                {
                    return PointD.Origin;
                }

                portsInProgress.Add(port);
            }

            PointD result;
            try
            {
                result = CalculateLocation(tl, param);
            }
            finally
            {
                // Removal runs in finally so that an exception from the calculation does not leave
                // the port marked and make later calls return the origin. The set is dropped once
                // empty, so the outermost call leaves no state behind.
                if (portsInProgress != null)
                {
                    portsInProgress.Remove(port);
                    if (portsInProgress.Count == 0)
                    {
                        portsInProgress = null;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// One set per thread, so evaluations running on different threads never see each other's
        /// ports.
        /// </summary>
        [ThreadStatic]
        private static HashSet<IPort> portsInProgress;

        private static PointD CalculateLocation(IEdge edge, Parameter param)
        {
            var points = edge.GetPathPoints();
            // A two-point path whose ends lie within 0.0001 of each other has no usable length, so
            // the shared point is returned.
            if (points.Count == 2 && points[0].DistanceTo(points[points.Count - 1]) < 0.0001)
            {
                return points[0].ToPointD();
            }
            var ratio = param.Ratio;
            // Ratios outside 0..1 clamp to the path's ends instead of extrapolating.
            if (ratio < 0)
            {
                return points.First().ToPointD();
            }
            if (ratio > 1)
            {
                return points.Last().ToPointD();
            }

            var result = FindSegment(points, ratio);
            var index = result.Item1;
            var remaining = result.Item2;

            // Keeps the index among the segments so that index + 1 is still a valid point.
            index = index < 0 ? 0 : Math.Min(points.Count - 2, index);

            PointD point1 = points[index].ToPointD();
            PointD point2 = points[index + 1].ToPointD();
            
            // Linear interpolation within the chosen segment: for (10,0) to (10,30) with remaining
            // 1/3 this gives (10,10).
            return point1 + remaining * (point2 - point1);
        }

        /// <summary>
        /// Turns a ratio of the whole path into a segment index and a fraction of that segment. For
        /// points (0,0), (10,0), (10,30) the lengths are 10 and 30, so the total is 40. Ratio 0.5
        /// gives 20: segment 0 is too short and leaves 10, and segment 1 covers it, so the result
        /// is (1, 10/30).
        /// </summary>
        private static Tuple<int, double> FindSegment(IListEnumerable<IPoint> points, double ratio)
        {
            if (points.Count < 2)
            {
                return Tuple.Create(0, ratio);
            }
            
            double[] dists = new double[points.Count - 1];
            double complete = 0;
            var current = points[0];
            for (int i = 1; i < points.Count; i++)
            {
                double d = current.DistanceTo(points[i]);
                complete += d;
                dists[i-1] = d;
                current = points[i];
            }

            double remainingDistance = complete * ratio;

            for (int i = 0; i < dists.Length; i++)
            {
                double l = dists[i];
                // The l > 0 test skips zero-length segments, so a distance landing on a repeated
                // bend point picks the next segment that has length.
                if (l > 0 && l >= remainingDistance)
                {
                    return Tuple.Create(i, remainingDistance / l);
                }
                remainingDistance -= l;
            }

            // Reached when no segment with length covers the distance, as when all points
            // coincide. The last segment is then used with the raw ratio.
            return Tuple.Create(dists.Length - 1, ratio);
        }


        /// <inheritdoc cref="IPortLocationModel"/>
        public IPortLocationModelParameter CreateParameter(IPortOwner owner, PointD location)
        {
            // NaN coordinates would spoil every distance comparison below, so they are rejected up
            // front.
            if (double.IsNaN(location.X) || double.IsNaN(location.Y))
            {
                throw new ArgumentException("The location must not contain a NaN value.", nameof(location));
            }
            // Owners that are not edges get ratio 0.
            if (!(owner is IEdge tl))
            {
                return CreateRatioParameter(0);
            }

            var segmentPoints = tl.GetPathPoints().Select(point => point.ToPointD()).ToArray();

            double currentDistancePoint = 0;
            double minimalDistance = double.MaxValue;
            double pointDistance = 0;
            bool found = false;
            for (var i = 0; i < segmentPoints.Length - 1; i++)
            {
                var p1 = segmentPoints[i];
                var p2 = segmentPoints[i + 1];

                double lineLength = (p2 - p1).VectorLength;
                // Zero-length segments add nothing to the arc length and are not projected onto.
                if (lineLength != 0)
                {
                    if (ProjectOnSegment(location, p1, p2, out double ratio, out double dist) && dist < minimalDistance)
                    {
                        found = true;
                        minimalDistance = dist;
                        // The arc length from the path start to the projected point, so the
                        // closest projection so far decides the ratio.
                        pointDistance = currentDistancePoint + (lineLength * ratio);
                    }
                    currentDistancePoint += lineLength;
                }
            }
            if (found)
            {
                // For the path (0,0), (10,0), (10,30) and the location (12,10), segment 0 snaps to
                // its end at squared distance 104. Segment 1 projects to (10,10) at squared
                // distance 4 and wins, giving an arc length of 10 + 30/3 = 20 and a ratio of 20/40
                // = 0.5. GetLocation maps that ratio back to (10,10).
                var newRatio = pointDistance / currentDistancePoint;
                return CreateRatioParameter(newRatio);
            }
            // No segment had length, so the nearer end wins: 0 for the first point, 1 for the
            // last. Ties go to 1.
            var d1 = (segmentPoints.First() - location).SquaredVectorLength;
            var d2 = (segmentPoints.Last() - location).SquaredVectorLength;
            return CreateRatioParameter(d1 < d2 ? 0 : 1);
        }

        /// <summary>
        /// Projects location onto the line through point1 and point2. It returns false only for a
        /// zero-length segment. Otherwise it reports the position as a 0..1 ratio, snapped to the
        /// nearer end when it falls outside, together with the squared distance.
        /// </summary>
        private bool ProjectOnSegment(in PointD location, in PointD point1, in PointD point2, out double projectionRatio, out double squaredProjectionDistance)
        {
            var deltaPoint = point2 - point1;
            if (deltaPoint.SquaredVectorLength == 0d)
            {
                projectionRatio = 0;
                squaredProjectionDistance = 0;
                return false;
            }
            var proj = location.GetProjectionOnLine(point1, deltaPoint);
            var deltaProj1 = proj.X - point1.X;
            var deltaPoint1 = deltaPoint.X;
            var deltaProj2 = proj.Y - point1.Y;
            var deltaPoint2 = deltaPoint.Y;
            if (deltaPoint1 == 0d && deltaPoint2 == 0d)
            {
                projectionRatio = 0;
                squaredProjectionDistance = 0;
                return false;
            }
            // The ratio is measured along the axis with the larger extent, which avoids dividing
            // by a zero or tiny component on segments that run parallel to an axis.
            if (Math.Abs(deltaPoint2) > Math.Abs(deltaPoint1))
            {
                projectionRatio = deltaProj2 / deltaPoint2;
            }
            else if (Math.Abs(deltaPoint1) > 0)
            {
                projectionRatio = deltaProj1 / deltaPoint1;
            }
            else
            {
                projectionRatio = ((deltaProj1 / deltaPoint1) + (deltaProj2 / deltaPoint2)) / 2;
            }
            // We don't want the projected point to actually be on the edge - we'd like to place a port on the end points if closest -> if the ratio is 0 or negative, the first point of the segment is the closest
            if (projectionRatio < 0 || projectionRatio > 1)
            {
                // Both distances are squared, like squaredProjectionDistance in the other branch,
                // so CreateParameter compares like with like.
                double d1 = (point1 - location).SquaredVectorLength;
                double d2 = (point2 - location).SquaredVectorLength;
                projectionRatio = d1 < d2 ? 0 : 1;
                squaredProjectionDistance = Math.Min(d1, d2);
                return true;
            }
            else
            {
                squaredProjectionDistance = (location - proj).SquaredVectorLength;
                return true;
            }
        }

        /// <inheritdoc cref="IPortLocationModel"/>
        [UsedImplicitly]
        public IPortLocationModelParameter CreateRatioParameter(double ratio = 0.5)
        {
            return new Parameter(this, ratio);
        }

        /// <inheritdoc />
        public object Lookup(Type type) => null;

        /// <inheritdoc />
        public ILookup GetContext(IPort port, IPortLocationModelParameter parameter) => EmptyLookup.Instance;

        [MarkupExtensionConverter(typeof(ParameterConverter))]
        private sealed class Parameter : IPortLocationModelParameter, ICloneable
        {
            /// <summary>
            /// Set only through the constructor; the converter compares it with Instance.
            /// </summary>
            private IPortLocationModel model;

            private double ratio;

            public Parameter([UsedImplicitly] IPortLocationModel owner, double ratio)
            {
                Model = owner;
                Ratio = ratio;
            }

            /// <summary>
            /// The setters are private and only the constructor uses them, so a clone can be this
            /// same instance.
            /// </summary>
            public object Clone() => this;

            public IPortLocationModel Model
            {
                get
                {
                    return model;
                }
                private set
                {
                    model = value;
                }
            }

            public double Ratio
            {
                get
                {
                    return ratio;
                }
                private set
                {
                    ratio = value;
                }
            }

            /// <summary>
            /// Matches GetLocation, which returns the origin for any owner that is not an edge.
            /// </summary>
            public bool Supports(IPortOwner owner) => owner is IEdge;
        }

        internal sealed class ParameterConverter : IMarkupExtensionConverter
        {
            public bool CanConvert(IWriteContext context, object value) => value is Parameter;

            public System.Windows.Markup.MarkupExtension Convert(IWriteContext context, object value)
            {
                var param = (Parameter)value;
                var extension = new PathRatioParameterExtension();
                // Leaves Model null when the parameter belongs to the shared Instance, so only
                // other models are written to the extension.
                extension.Model = (param.Model == EdgePathPortLocationModel.Instance ? null : param.Model);
                extension.Ratio = param.Ratio;
                return extension;
            }
        }
    }
}
