/*
 * Computes and searches placements for an edge label that sits on one segment of the edge's
 * polyline. A parameter records a segment index (counted from the source, from the target, or
 * taken from the path center), a ratio along that segment and one side. GetGeometry turns a
 * parameter into a rotated rectangle: it places label copies at both segment ends, moves a copy
 * beside the end port bounds when it would overlap them, and interpolates between the copies.
 * GetCandidateParameters walks every segment and allowed side to list end and evenly spaced
 * intermediate candidates. FindBestParameter projects a given layout onto each segment to recover
 * the nearest parameter. Both reuse and mutate one LabelLayoutContext and the Segment objects it
 * holds across iterations.
 */
namespace zaldaNia.Graph.LabelModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.Geometry;
    using zaldaNia.GraphML;

    /// <summary>
    /// A label model that arranges edge labels along a single segment of the edge path.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    [GraphML(Name = "EdgeSegmentLabelModel")]
    public partial class EdgeSegmentLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider, ILabelModelParameterFinder {
        #region Properties

        /// <summary>
        /// A flags combination read flag by flag in GetAlignments and PreferedEdgeSide; the
        /// parameters built by this class carry a single side instead.
        /// </summary>
        private EdgeSides sideOfEdge;

        /// <summary>
        /// Gets or sets the sides of the edge on which labels may be placed.
        /// </summary>
        [DefaultValue(typeof(EdgeSides), "OnEdge, LeftOfEdge, RightOfEdge")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "SideOfEdge")]
        public EdgeSides SideOfEdge {
            get {
                return sideOfEdge;
            }
            set {
                sideOfEdge = value;
            }
        }

        /// <summary>
        /// Gap between the segment and a label placed left, right, above or below. PlaceAtPoint
        /// adds Offset to it, and labels placed on the edge ignore it.
        /// </summary>
        private double distance;

        /// <summary>
        /// Gets or sets the distance between the segment and the label.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0.0)]
        [GraphML(Name = "Distance")]
        public double Distance {
            get {
                return distance;
            }
            set {
                distance = value;
            }
        }

        /// <summary>
        /// Extra displacement added to Distance for side placements. For OnEdge placement it alone
        /// shifts the label perpendicular to the segment, and its sign chooses the direction.
        /// </summary>
        private double offset;

        /// <summary>
        /// Gets or sets an additional offset of the label from the segment.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "Offset")]
        [DefaultValue(0.0)]
        public double Offset {
            get {
                return offset;
            }
            set {
                offset = value;
            }
        }

        /// <summary>
        /// When true, GetGeometry and PlaceLabels replace Angle by the segment's clockwise angle
        /// from the x-axis minus Angle, as computed in GetAutoRotationAngle.
        /// </summary>
        private bool autoRotation;

        /// <summary>
        /// Gets or sets whether the label should be rotated automatically
        /// to fit best to the attached edge segment.
        /// </summary>
        [GraphML(Name = "AutoRotationEnabled")]
        [DefaultValue(true)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool AutoRotation {
            get {
                return autoRotation;
            }
            set {
                autoRotation = value;
            }
        }

        /// <summary>
        /// Used as the label's angle unchanged when AutoRotation is off, and in the collapsed-path
        /// case in GetGeometry.
        /// </summary>
        private double angle;

        /// <summary>
        /// Gets or sets the angle the label is rotated by.
        /// </summary>
        /// <remarks>
        /// If <see cref="AutoRotation"/> is enabled, the angle is relative to the direction of the segment.
        /// </remarks>
        [GraphML(Name = "Angle")]
        [DefaultValue(0.0)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double Angle {
            get {
                return angle;
            }
            set {
                angle = value;
            }
        }
        #endregion

        #region Public constructors

        /// <summary>
        /// Creates an instance of this class with the default
        /// parameters.
        /// </summary>
        public EdgeSegmentLabelModel() : this(0, 0, 0, true, EdgeSides.OnEdge | EdgeSides.LeftOfEdge | EdgeSides.RightOfEdge) {
        }

        /// <summary>
        /// Creates an instance of this class with the given parameters.
        /// </summary>
        /// <param name="distance">Initializes the distance between the segment and the label.</param>
        /// <param name="offset">Initializes the additional offset of the label from the segment.</param>
        /// <param name="angle">Initializes the angle the label is rotated by.</param>
        /// <param name="autoRotation">Initializes whether the label should be rotated automatically to fit best to the attached edge segment.</param>
        /// <param name="sideOfEdge">Initializes the sides of the edge on which labels may be placed.</param>
        public EdgeSegmentLabelModel(double distance, double offset, double angle, bool autoRotation, EdgeSides sideOfEdge) {
            // The parameterless constructor lands here with zero distance, offset and angle, auto
            // rotation on, and sides OnEdge, LeftOfEdge and RightOfEdge, matching the DefaultValue
            // attributes.
            Distance = distance;
            Offset = offset;
            Angle = angle;
            AutoRotation = autoRotation;
            SideOfEdge = sideOfEdge;
        }

        /// <summary>
        /// Picks one side out of a flags value in the priority OnEdge, RightOfEdge, LeftOfEdge,
        /// BelowEdge, AboveEdge. When none of these flags is set it still answers OnEdge. Example:
        /// LeftOfEdge | AboveEdge gives LeftOfEdge.
        /// </summary>
        internal static EdgeSides PreferedEdgeSide(EdgeSides sides) {
            if ((sides & EdgeSides.OnEdge) == EdgeSides.OnEdge) {
                return EdgeSides.OnEdge;
            }
            if ((sides & EdgeSides.RightOfEdge) == EdgeSides.RightOfEdge) {
                return EdgeSides.RightOfEdge;
            }
            if ((sides & EdgeSides.LeftOfEdge) == EdgeSides.LeftOfEdge) {
                return EdgeSides.LeftOfEdge;
            }
            if ((sides & EdgeSides.BelowEdge) == EdgeSides.BelowEdge) {
                return EdgeSides.BelowEdge;
            }
            if ((sides & EdgeSides.AboveEdge) == EdgeSides.AboveEdge) {
                return EdgeSides.AboveEdge;
            }
            return EdgeSides.OnEdge;
        }

        #endregion

        #region Implementation of ILabelModel

        /// <summary>
        /// Returns this instance for the parameter provider and the parameter finder.
        /// </summary>
        public object Lookup(Type type) {
            // Only the two interface types answer with this instance; any other type, ILabelModel
            // included, gets null.
            if (type == typeof(ILabelModelParameterProvider)) {
                return this;
            }
            if (type == typeof(ILabelModelParameterFinder)) {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty lookup.
        /// </summary>
        public ILookup GetContext(ILabel label, ILabelModelParameter parameter) {
            return Lookups.Empty;
        }

        /// <summary>
        /// Creates a parameter that places the label in the middle of the first segment.
        /// </summary>
        public ILabelModelParameter CreateDefaultParameter() {
            // Segment 0 counted from the source, ratio 0.5, on the side PreferedEdgeSide picks
            // from SideOfEdge. This is also what callers get for empty or collapsed paths.
            return new EdgeSegmentLabelModelParameter(this, 0, 0.5, PreferedEdgeSide(SideOfEdge), PlaceAlongEdge.AtSource);
        }

        IOrientedRectangle ILabelModel.GetGeometry(ILabel label, ILabelModelParameter parameter) {
            // A parameter of any other type is replaced by the default one, so foreign parameters
            // still yield a geometry.
            EdgeSegmentLabelModelParameter segmentParameter = parameter as EdgeSegmentLabelModelParameter ?? (EdgeSegmentLabelModelParameter) CreateDefaultParameter();
            PointD[] pointArray = GetPathPoints((IEdge) label.Owner);
            // A two-point path whose ends are closer than 0.0001 has no usable direction, so the
            // label is centered on the first point with the fixed Angle.
            if (pointArray.Length == 2 && pointArray[0].DistanceTo(pointArray[1]) < 0.0001) {
                return CreateGeometryAtPoint(label, pointArray, Angle);
            }
            int index = segmentParameter.Index;
            int segmentIndex;
            // Resolves the stored index to a source-based segment index. AtCenter ignores Index
            // and takes the segment containing half the total path length. AtTarget mirrors the
            // index: with 5 points (4 segments), target index 0 becomes segment 3.
            switch (segmentParameter.PlaceAlongEdge) {
                case PlaceAlongEdge.AtCenter:
                    segmentIndex = GetSegmentPosition(pointArray, 0.5).Index;
                    break;
                case PlaceAlongEdge.AtTarget:
                    segmentIndex = pointArray.Length - 2 - index;
                    break;
                default:
                    segmentIndex = index;
                    break;
            }
            // The ratio is passed on unchanged because parameters store it relative to the segment
            // start even for AtTarget. The first/last flags enable port avoidance in GetGeometry.
            return GetGeometry(new LabelLayoutContext(GetSegment(pointArray, segmentIndex), segmentParameter.Ratio, Distance, Offset, segmentParameter.Side, Angle, AutoRotation, segmentIndex == 0, segmentIndex >= pointArray.Length - 2, label));
        }
        #endregion

        #region Geometry

        /// <summary>
        /// Centers a preferred-size label on the first path point. The up vector (0, -1) is the
        /// unrotated orientation this class starts from before the angle is set.
        /// </summary>
        internal static IOrientedRectangle CreateGeometryAtPoint(ILabel label, PointD[] pointArray, double angle) {
            OrientedRectangle rect = new OrientedRectangle(0, 0, label.PreferredSize.Width, label.PreferredSize.Height, 0, -1) { Angle = angle };
            rect.SetCenter(pointArray[0]);
            return rect;
        }

        /// <summary>
        /// Reads the polyline from the edge style's rendered path geometry. If that yields fewer
        /// than two points, it uses the straight line from the source port location to the target
        /// port location, so the result always has at least two points.
        /// </summary>
        internal static PointD[] GetPathPoints(IEdge edge) {
            PointD[] points = CalculatePath(edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetPath());
            if (points.Length < 2) {
                PointD sourceLocation = edge.SourcePort.GetLocation();
                PointD targetLocation = edge.TargetPort.GetLocation();
                points = new PointD[] { sourceLocation, targetLocation };
            }
            return points;
        }

        /// <summary>
        /// Turns a fully set context into the final label rectangle. The first pass interpolates
        /// between copies at the segment ends. If the result overlaps the source bounds on the
        /// first segment or the target bounds on the last, the offending end is moved beside its
        /// port. If that new result then hits the other end, both ends are avoided.
        /// </summary>
        internal static IOrientedRectangle GetGeometry(LabelLayoutContext context) {
            Segment segment = context.Line;
            ILabel label = context.Label;
            RectD sourceBounds = context.SourceBounds;
            RectD targetBounds = context.TargetBounds;
            double ratio = context.Ratio;
            OrientedRectangle layout = new OrientedRectangle(0, 0, label.PreferredSize.Width, label.PreferredSize.Height, 0, -1) { Angle = context.Angle };
            // Without a segment, the label's bounding box is placed with its top-left corner at
            // the source bounds' top-left corner.
            if (segment == null) {
                RectD bounds = layout.GetBounds();
                layout.SetCenter(new PointD(sourceBounds.X + bounds.Width * 0.5, sourceBounds.Y + bounds.Height * 0.5));
                return layout;
            }
            PointD start = segment.Start;
            PointD end = segment.End;
            // A zero-length segment gets a tiny artificial direction so the normals and angles
            // below are defined. The direction is source minus target, each side being its bounds
            // center plus its port location; when that difference is zero too, +x is used.
            if (segment.GetLength() == 0) {
                IEdge edge = (IEdge) label.Owner;
                PointD sourceLocation = edge.SourcePort.GetLocation();
                PointD targetLocation = edge.TargetPort.GetLocation();
                double dx = sourceBounds.X + sourceBounds.Width * 0.5 + sourceLocation.X - (targetBounds.X + targetBounds.Width * 0.5 + targetLocation.X);
                double dy = sourceBounds.Y + sourceBounds.Height * 0.5 + sourceLocation.Y - (targetBounds.Y + targetBounds.Height * 0.5 + targetLocation.Y);
                if (dx == 0 && dy == 0) {
                    end = new PointD(start.X + 1E-06, start.Y);
                } else {
                    double length = Math.Sqrt(dx * dx + dy * dy);
                    Segment oldLine = segment;
                    end = new PointD(start.X + 1E-06 * dx / length, start.Y + 1E-06 * dy / length);
                    // Writes the new end into the shared Segment object, so the context's Line and
                    // segment.GetVector() for auto rotation both see the stretched end. In the
                    // all-zero branch above, only the local end changes.
                    oldLine.End = end;
                }
            }
            if (context.AutoRotation) {
                layout.Angle = GetAutoRotationAngle(segment.GetVector(), context.Angle);
            }
            IOrientedRectangle result = PlaceLabel(context, layout, start, end, ratio, false, false);
            // Avoidance only applies at the edge's outer ends: the first segment checks the source
            // bounds, the last checks the target bounds.
            bool avoidSource = context.IsFirstSegment && Overlaps(context.SourceBounds, result);
            bool avoidTarget = context.IsLastSegment && Overlaps(context.TargetBounds, result);
            // Example: a one-segment edge whose label hits only the target box is placed again
            // with avoidTarget. If the shifted label now hits the source box, the third call
            // avoids both.
            if (avoidSource | avoidTarget) {
                result = PlaceLabel(context, layout, start, end, ratio, avoidSource, avoidTarget);
                if (!avoidTarget && context.IsLastSegment && Overlaps(context.TargetBounds, result) || !avoidSource && context.IsFirstSegment && Overlaps(context.SourceBounds, result)) {
                    result = PlaceLabel(context, layout, start, end, ratio, true, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds two throwaway copies of layout, carrying its size and angle. One is anchored at
        /// the segment start or beside the source port, the other at the end or beside the target
        /// port. The interpolated anchor is then written into layout itself, which is returned, so
        /// every call overwrites the same rectangle.
        /// </summary>
        private static IOrientedRectangle PlaceLabel(LabelLayoutContext context, OrientedRectangle layout, PointD start, PointD end, double ratio, bool avoidSource, bool avoidTarget) {
            OrientedRectangle sourceLabel = new OrientedRectangle((IOrientedRectangle) layout);
            if (avoidSource) {
                PlaceBesideSource(sourceLabel, context);
            } else {
                PlaceAtPoint(sourceLabel, start, context);
            }
            OrientedRectangle targetLabel = new OrientedRectangle((IOrientedRectangle) layout);
            if (avoidTarget) {
                PlaceBesideTarget(targetLabel, context);
            } else {
                PlaceAtPoint(targetLabel, end, context);
            }
            Interpolate(layout, sourceLabel, targetLabel, context, ratio);
            return layout;
        }

        /// <summary>
        /// For ratios in [0, 1], the anchor is the linear blend of the two copies' anchors. Outside
        /// that range the ratio is read as a distance along the line through both anchors: below 0
        /// the anchor moves |ratio| units back from the left copy, above 1 it moves ratio - 1 units
        /// past the right copy. Example: anchors (0,0) and (10,0) with ratio -3 give factor -0.3
        /// and anchor (-3,0); ratio 4 gives (13,0).
        /// </summary>
        private static void Interpolate(OrientedRectangle result, OrientedRectangle leftLabel, OrientedRectangle rightLabel, LabelLayoutContext context, double ratio) {
            if (ratio < 0 || 1 < ratio) {
                double dx = rightLabel.AnchorX - leftLabel.AnchorX;
                double dy = rightLabel.AnchorY - leftLabel.AnchorY;
                double length = Math.Sqrt(dx * dx + dy * dy);
                // Anchors less than 1 unit apart give a poor direction, so the segment's own
                // vector is used. If that is zero as well, the factor becomes 0 and the label
                // stays on the end anchor.
                if (length < 1) {
                    PointD direction = context.Line.GetVector();
                    dx = direction.X;
                    dy = direction.Y;
                    length = Math.Sqrt(dx * dx + dy * dy);
                }
                if (ratio < 0) {
                    double factor = length != 0 ? ratio / length : 0;
                    result.AnchorX = leftLabel.AnchorX + factor * dx;
                    result.AnchorY = leftLabel.AnchorY + factor * dy;
                    return;
                }
                double endFactor = length != 0 ? (ratio - 1) / length : 0;
                result.AnchorX = rightLabel.AnchorX + endFactor * dx;
                result.AnchorY = rightLabel.AnchorY + endFactor * dy;
                return;
            }
            result.AnchorX = leftLabel.AnchorX * (1 - ratio) + rightLabel.AnchorX * ratio;
            result.AnchorY = leftLabel.AnchorY * (1 - ratio) + rightLabel.AnchorY * ratio;
        }

        /// <summary>
        /// Maps a fraction of the total path length to a segment index and a ratio within that
        /// segment, skipping zero-length segments. Example: points (0,0), (10,0), (10,30) have
        /// lengths 10 and 30. Ratio 0.5 gives remaining 20, which drops to 10 after the first
        /// segment, so the result is segment 1 with ratio 10 / 30.
        /// </summary>
        internal static SegmentPosition GetSegmentPosition(PointD[] pointArray, double ratio) {
            // Negative ratios, and paths with fewer than two points, are passed through unchanged
            // on segment 0.
            if (pointArray.Length < 2 || ratio < 0) {
                return new SegmentPosition(0, ratio);
            }
            double[] lengths = new double[pointArray.Length - 1];
            double totalLength = 0;
            PointD previous = pointArray[0];
            for (int i = 1; i < pointArray.Length; i++) {
                double length = previous.DistanceTo(pointArray[i]);
                totalLength += length;
                lengths[i - 1] = length;
                previous = pointArray[i];
            }
            double remaining = totalLength * ratio;
            for (int i = 0; i < lengths.Length; i++) {
                double length = lengths[i];
                if (length > 0 && length >= remaining) {
                    return new SegmentPosition(i, remaining / length);
                }
                remaining -= length;
            }
            // Reached when no non-zero segment absorbs the remaining length, for instance for a
            // ratio above 1. The last segment is returned with the original ratio.
            return new SegmentPosition(lengths.Length - 1, ratio);
        }

        /// <summary>
        /// For arrays of at least two points, out-of-range indices snap to the first or last
        /// segment. Example: 3 points with index 7 give segment 1, and index -2 gives segment 0.
        /// </summary>
        internal static Segment GetSegment(PointD[] pointArray, int index) {
            if (index + 1 >= pointArray.Length) {
                index = pointArray.Length - 2;
            } else if (index < 0) {
                index = 0;
            }
            if (index + 1 < pointArray.Length) {
                return new Segment(pointArray[index], pointArray[index + 1]);
            }
            return null;
        }

        #endregion

        #region Implementation of ILabelModelParameterProvider

        /// <summary>
        /// Binds the factory to CreateParameterInstance so every candidate references this model.
        /// The model argument is only used for the collapsed-path default.
        /// </summary>
        IEnumerable<ILabelModelParameter> ILabelModelParameterProvider.GetParameters(ILabel label, ILabelModel model) {
            ParameterFactory factory = new ParameterFactory(CreateParameterInstance);
            return GetCandidateParameters(Distance, Offset, SideOfEdge, Angle, AutoRotation, factory, label, model);
        }

        /// <summary>
        /// Enumerates candidates segment by segment. For each allowed side it adds the segment's
        /// start placement (ratio 0), its end placement (ratio 1), and the evenly spaced placements
        /// that AddIntermediateParameters fits between them. Segments in the first half are indexed
        /// from the source; the rest count back from the target.
        /// </summary>
        internal static IEnumerable<ILabelModelParameter> GetCandidateParameters(double distance, double offset, EdgeSides sides, double angle, bool autoRotation, ParameterFactory factory, ILabel label, ILabelModel model) {
            List<ILabelModelParameter> result = new List<ILabelModelParameter>();
            IEdge edge = (IEdge) label.Owner;
            PointD[] pointArray = CalculatePath(edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetPath());
            // Empty or collapsed paths produce the model's single default parameter instead of
            // per-segment candidates.
            if (pointArray.Length < 2 || pointArray.Length == 2 && pointArray[0].DistanceTo(pointArray[1]) < 0.0001) {
                result.Add(model.CreateDefaultParameter());
                return result;
            }
            // rl and rr are reused as the label copies at the segment start and end; PlaceLabels
            // overwrites them for each side.
            OrientedRectangle rl = new OrientedRectangle(0, 0, 0, 0, 0, -1);
            OrientedRectangle rr = new OrientedRectangle(0, 0, 0, 0, 0, -1);
            // One context serves the whole loop. Line, the first/last flags and SideOfEdge are
            // reassigned per segment and side instead of building new contexts.
            LabelLayoutContext context = new LabelLayoutContext(null, 0, distance, offset, EdgeSides.OnEdge, angle, autoRotation, false, false, label);
            double totalLength = 0;
            PointD previous = pointArray[0];
            for (int i = 1; i < pointArray.Length; i++) {
                double length = previous.DistanceTo(pointArray[i]);
                totalLength += length;
                previous = pointArray[i];
            }
            double lengthSoFar = 0;
            for (int i = 0; i < pointArray.Length - 1; i++) {
                PointD start = pointArray[i];
                PointD end = pointArray[i + 1];
                Segment segment = new Segment(start, end);
                double segmentLength = segment.GetLength();
                // Fractions of the total path length handed to the factory as position;
                // CreateParameterInstance does not keep them.
                double startPosition = lengthSoFar / totalLength;
                double endPosition = (lengthSoFar + segmentLength) / totalLength;
                context.Line = segment;
                context.IsFirstSegment = i == 0;
                context.IsLastSegment = i == pointArray.Length - 2;
                foreach (EdgeSides side in GetAlignments(start, end, sides)) {
                    context.SideOfEdge = side;
                    PlaceLabels(rl, rr, context);
                    // Example: with 4 points (3 segments), (4 - 2) / 2 is 1. Segments 0 and 1 keep
                    // source indices 0 and 1, while segment 2 becomes target index 0.
                    bool fromTarget = i > (pointArray.Length - 2) / 2;
                    PlaceAlongEdge placeAlongEdge = fromTarget ? PlaceAlongEdge.AtTarget : PlaceAlongEdge.AtSource;
                    int index = fromTarget ? pointArray.Length - 2 - i : i;
                    bool singleSegment = pointArray.Length == 2;
                    result.Add(factory(index, 0, startPosition, side, placeAlongEdge));
                    // A lone segment records its end candidate as target index 0 at ratio 1, so
                    // that segment is reachable from both ends.
                    if (singleSegment) {
                        result.Add(factory(0, 1, endPosition, side, PlaceAlongEdge.AtTarget));
                    } else {
                        result.Add(factory(index, 1, endPosition, side, placeAlongEdge));
                    }
                    // rl and rr still hold the end placements PlaceLabels computed for this side;
                    // they serve as the first and last label.
                    AddIntermediateParameters(result, rl, rr, index, singleSegment, placeAlongEdge, totalLength, lengthSoFar, context, factory);
                }
                lengthSoFar += segmentLength;
            }
            return result;
        }

        /// <summary>
        /// Fills the space between the start and end copies with as many non-overlapping label
        /// positions as fit. It takes the first copy's corner closest to the segment and the two
        /// rectangle sides meeting there. For each side it measures how far apart the copies are
        /// perpendicular to that side and how many label extents fit in that span. The side fitting
        /// more labels wins, leftover space becomes equal gaps, and the spacing is projected onto
        /// the edge line as a step.
        /// </summary>
        private static void AddIntermediateParameters(List<ILabelModelParameter> result, OrientedRectangle firstLabel, OrientedRectangle lastLabel, int index, bool singleSegment, PlaceAlongEdge placeAlongEdge, double totalLength, double lengthSoFar, LabelLayoutContext context, ParameterFactory factory) {
            Segment segment = context.Line;
            double segmentLength = segment.GetLength();
            PointD[] firstCorners = CalcShape(firstLabel);
            // CalcShape's fixed corner order makes closest - 1 and closest + 1, wrapping within
            // 0..3, the two corners adjacent to the closest one.
            int closest = segment.FindClosestPoint(firstCorners);
            PointD previousCorner = closest > 0 ? firstCorners[closest - 1] : firstCorners[3];
            Segment sideA = new Segment(firstCorners[closest], previousCorner);
            PointD nextCorner = closest < 3 ? firstCorners[closest + 1] : firstCorners[0];
            Segment sideB = new Segment(firstCorners[closest], nextCorner);
            PointD[] lastCorners = CalcShape(lastLabel);

            PointD directionA = sideA.GetVector();
            Segment firstLineA = new Segment(firstCorners[closest], firstCorners[closest] + directionA);
            Segment lastLineA = new Segment(lastCorners[closest], lastCorners[closest] + directionA);
            Segment normalA = new Segment(firstCorners[closest], firstCorners[closest] + CalcNormal(directionA));
            PointD firstIntersectionA;
            Intersect(firstLineA, normalA, out firstIntersectionA);
            PointD lastIntersectionA;
            Intersect(lastLineA, normalA, out lastIntersectionA);
            double spanA = firstIntersectionA.DistanceTo(lastIntersectionA);
            // Labels that fit between the copies across side A: the span divided by the label's
            // extent along side B, minus one for the copy already at the start. Example: span 100
            // and extent 20 give floor(80 / 20) = 4. A span shorter than one extent gives a
            // negative count and no intermediates.
            int countA = (int) Math.Floor((spanA - sideB.GetLength()) / sideB.GetLength());

            PointD directionB = sideB.GetVector();
            Segment firstLineB = new Segment(firstCorners[closest], firstCorners[closest] + directionB);
            Segment lastLineB = new Segment(lastCorners[closest], lastCorners[closest] + directionB);
            Segment normalB = new Segment(firstCorners[closest], firstCorners[closest] + CalcNormal(directionB));
            PointD firstIntersectionB;
            Intersect(firstLineB, normalB, out firstIntersectionB);
            PointD lastIntersectionB;
            Intersect(lastLineB, normalB, out lastIntersectionB);
            double spanB = firstIntersectionB.DistanceTo(lastIntersectionB);
            int countB = (int) Math.Floor((spanB - sideA.GetLength()) / sideA.GetLength());

            // Ties prefer side A.
            bool useA = countA >= countB;
            double span = useA ? spanA : spanB;
            Segment stepSide = useA ? sideA : sideB;
            Segment extentSide = useA ? sideB : sideA;
            int count = useA ? countA : countB;
            // Spreads the unused span evenly over count + 1 gaps. Example: span 110, extent 20 and
            // count 4 give gap (110 - 100) / 5 = 2, so consecutive labels are 22 apart across the
            // chosen side.
            double gap = (span - (count + 1) * extentSide.GetLength()) / (count + 1);
            PointD step = segment.GetVector().Normalized;
            PointD shift = extentSide.GetVector().Normalized;
            shift *= gap + extentSide.GetLength();
            IPoint firstAnchor = firstLabel.Anchor;
            PointD anchor = new PointD(firstAnchor);
            PointD shifted = anchor + shift;
            PointD projected;
            Segment edgeLine = new Segment(anchor, anchor + segment.GetVector());
            // The step along the edge is the distance from the first anchor to where the shifted
            // anchor, moved along stepSide, meets the edge line through that anchor. If those
            // lines are parallel, the shifted point is used directly.
            if (!Intersect(new Segment(shifted, shifted + stepSide.GetVector()), edgeLine, out projected)) {
                projected = shifted;
            }
            step *= anchor.DistanceTo(projected);
            PointD current = anchor;
            // Ratios are measured against the anchor distance between the two end copies, while
            // position is relative to the whole path length.
            double totalDistance = firstLabel.Anchor.DistanceTo(lastLabel.Anchor);
            for (int i = 0; i < count; i++) {
                PointD next = current + step;
                double distanceFromFirst = firstLabel.Anchor.DistanceTo(next);
                double ratio = distanceFromFirst / totalDistance;
                double position = (lengthSoFar + ratio * segmentLength) / totalLength;
                // On a single-segment edge, the later half of the intermediates is recorded as
                // target index 0, like the end candidate. The ratio stays measured from the
                // segment start.
                if (singleSegment && i > count * 0.5) {
                    result.Add(factory(0, ratio, position, context.SideOfEdge, PlaceAlongEdge.AtTarget));
                } else {
                    result.Add(factory(index, ratio, position, context.SideOfEdge, placeAlongEdge));
                }
                current = next;
            }
        }

        /// <summary>
        /// Intersects the infinite line through line's endpoints with the line through other.Start
        /// along other's vector. Returns false for parallel lines.
        /// </summary>
        private static bool Intersect(Segment line, Segment other, out PointD intersection) {
            return IntersectLines(line.Start, line.End, other.Start, other.End - other.Start, out intersection);
        }

        /// <summary>
        /// Solves anchor + t * direction for the point that also lies on the line through point1
        /// and point2. A zero denominator means parallel or degenerate lines; then the result is
        /// PointD.Origin and false. Example: point1 (0,0), point2 (10,0), anchor (3,5), direction
        /// (0,-1) give denominator -10 and t = (10 * -5) / -10 = 5, which yields (3,0).
        /// </summary>
        internal static bool IntersectLines(PointD point1, PointD point2, PointD anchor, PointD direction, out PointD intersection) {
            double x1 = point1.X;
            double y1 = point1.Y;
            double x2 = point2.X;
            double y2 = point2.Y;
            double anchorX = anchor.X;
            double anchorY = anchor.Y;
            double directionX = direction.X;
            double directionY = direction.Y;
            double dx = x2 - x1;
            double dy = y2 - y1;
            double denominator = directionY * dx - directionX * dy;
            if (denominator != 0) {
                double t = (dx * (y1 - anchorY) - dy * (x1 - anchorX)) / denominator;
                double x = anchorX + directionX * t;
                double y = anchorY + directionY * t;
                intersection = new PointD(x, y);
                return true;
            }
            intersection = PointD.Origin;
            return false;
        }

        /// <summary>
        /// Matches ParameterFactory; position is accepted for the delegate signature but not
        /// stored.
        /// </summary>
        private ILabelModelParameter CreateParameterInstance(int index, double ratio, double position, EdgeSides side, PlaceAlongEdge placeAlongEdge) {
            return new EdgeSegmentLabelModelParameter(this, index, ratio, side, placeAlongEdge);
        }

        #endregion

        #region Finding the best parameter

        /// <summary>
        /// Searches every segment and allowed side for the placement closest to the layout's
        /// center. Copies are placed at both segment ends; FromPoint turns the center into a ratio
        /// along them plus a squared perpendicular distance, and CalcDistance scores the pair.
        /// action is called with segment, ratio, side, index and point count whenever the score
        /// strictly improves, so its last call is the winner and earlier segments win ties. prepare
        /// runs once per segment, after that segment's sides.
        /// </summary>
        internal bool FindBestParameter(ILabel label, IOrientedRectangle layout, Action<Segment, double, EdgeSides, int, int> action, Action<Segment> prepare) {
            var edge = label.Owner as IEdge;
            var pointArray = CalculatePath(edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetPath());
            // Empty or collapsed paths return false before either delegate is called.
            if (pointArray.Length < 2 || (pointArray.Length == 2 && pointArray[0].DistanceTo(pointArray[1]) < 0.0001)) {
                return false;
            }

            PointD center = layout.GetCenter();

            double bestDist = double.MaxValue;
            OrientedRectangle rl = new OrientedRectangle(0, 0, 0, 0, 0, -1);
            OrientedRectangle rr = new OrientedRectangle(0, 0, 0, 0, 0, -1);
            // Scratch copy of layout, used only to test whether the interpolated placement
            // overlaps an end port.
            OrientedRectangle param = new OrientedRectangle(layout);
            LabelLayoutContext srcLine = new LabelLayoutContext(null, 0, Distance, Offset, EdgeSides.OnEdge, Angle, AutoRotation, false, false, label);
            for (int i = 0; i < pointArray.Length - 1; i++) {
                srcLine.Line = new Segment(pointArray[i], pointArray[i + 1]);
                srcLine.IsFirstSegment = i == 0;
                srcLine.IsLastSegment = i == pointArray.Length - 2;
                foreach (EdgeSides side in GetAlignments(pointArray[i], pointArray[i + 1], SideOfEdge)) {
                    srcLine.SideOfEdge = side;

                    //compute label positions
                    PlaceLabels(rl, rr, srcLine, false, false);
                    PointD leftLabelCenter = rl.GetCenter();
                    PointD rightLabelCenter = rr.GetCenter();

                    //compute best parameter
                    double ratio;
                    double length;
                    FromPoint(center, pointArray, i, leftLabelCenter, rightLabelCenter, out ratio, out length);
                    // On outer segments the ratio just found is tried out. If that placement would
                    // overlap the source or target bounds, the copies are placed beside the
                    // offending port and the ratio is recomputed against them, the same move
                    // GetGeometry would make.
                    if (srcLine.IsFirstSegment || srcLine.IsLastSegment) {
                        Interpolate(param, rl, rr, srcLine, ratio);
                        bool avoidSource = srcLine.IsFirstSegment && Overlaps(srcLine.SourceBounds, param);
                        bool avoidTarget = srcLine.IsLastSegment && Overlaps(srcLine.TargetBounds, param);
                        if (avoidSource | avoidTarget) {
                            // PlaceLabels may have stretched a zero-length line by writing to its
                            // End, so the end is reset to the path point before placing again.
                            srcLine.Line.End = pointArray[i + 1];
                            PlaceLabels(rl, rr, srcLine, avoidSource, avoidTarget);
                            leftLabelCenter = rl.GetCenter();
                            rightLabelCenter = rr.GetCenter();
                            FromPoint(center, pointArray, i, leftLabelCenter, rightLabelCenter, out ratio, out length);
                        }
                    }
                    double dist = CalcDistance(center, leftLabelCenter, rightLabelCenter, ratio, length);
                    //if distance to best parameter is better than previously computed best distance take it as new best value
                    if (dist < bestDist) {
                        bestDist = dist;
                        action(srcLine.Line, ratio, side, i, pointArray.Length);
                    }
                }
                prepare(srcLine.Line);
            }

            return true;
        }

        /// <summary>
        /// Ports owned by a node use the node's layout rectangle; other ports get a 5 by 5 box
        /// centered on their location.
        /// </summary>
        internal static RectD GetPortBounds(IPort port) {
            var node = port.Owner as INode;
            if (node != null) {
                return node.Layout.ToRectD();
            }
            PointD portLocation = port.GetLocation();
            return new RectD(portLocation.X - 2.5, portLocation.Y - 2.5, 5, 5);
        }

        /// <summary>
        /// Overridable hook that delegates to the static FromPointS.
        /// </summary>
        internal virtual void FromPoint(PointD center, PointD[] pointArray, int i, PointD leftLabelCenter, PointD rightLabelCenter, out double ratio, out double length) {
            FromPointS(center, pointArray, i, leftLabelCenter, rightLabelCenter, out ratio, out length);
        }

        /// <summary>
        /// Projects center onto the line through the two copy centers. ratio is the projection's
        /// position, with 0 at leftLabelCenter and 1 at rightLabelCenter, and CheckRatio then turns
        /// out-of-range values into signed distances. length is the squared distance from center to
        /// the projection. Example: copies at (0,0) and (10,0) with center (4,3) give ratio 0.4 and
        /// length 9.
        /// </summary>
        internal static void FromPointS(PointD center, PointD[] pointArray, int i, PointD leftLabelCenter, PointD rightLabelCenter, out double ratio, out double length)
        {
            var unitVector = rightLabelCenter - leftLabelCenter;
            double closestX;
            double closestY;
            // When both copies coincide the ratio cannot be normalised, so the segment's unit
            // direction is used and ratio becomes a signed distance along it. Positive values are
            // shifted by 1 and zero becomes slightly negative, so the result always lies outside
            // [0, 1] and CheckRatio reads it as an offset beyond an end.
            if (unitVector.SquaredVectorLength == 0)
            {
                unitVector = (pointArray[i + 1] - pointArray[i]).Normalized;
                PointD closestPoint = center.GetProjectionOnLine(leftLabelCenter, unitVector);
                closestX = closestPoint.X;
                closestY = closestPoint.Y;
                length = (center - closestPoint).SquaredVectorLength;

                double uX = closestX - leftLabelCenter.X;
                double vX = unitVector.X;
                double uY = closestY - leftLabelCenter.Y;
                double vY = unitVector.Y;
                if (vX == 0 && vY == 0) {
                    vX = 1;
                    vY = 0;
                }
                
                // Dividing by the larger component of the direction avoids dividing by a tiny
                // value.
                if (Math.Abs(vY) > Math.Abs(vX))
                {
                    ratio = uY / vY;
                }
                else if (Math.Abs(vX) > 0)
                {
                    ratio = uX / vX;
                }
                else
                {
                    ratio = (uX / vX + uY / vY) / 2;
                }
                if (ratio > 0)
                {
                    ratio = ratio + 1;
                }
                if(ratio == 0) {
                    ratio = -0.00001;
                }
            }
            else
            {
                PointD closestPoint = center.GetProjectionOnLine(leftLabelCenter, unitVector);
                closestX = closestPoint.X;
                closestY = closestPoint.Y;
                length = (center - closestPoint).SquaredVectorLength;

                double uX = closestX - leftLabelCenter.X;
                double vX = unitVector.X;
                double uY = closestY - leftLabelCenter.Y;
                double vY = unitVector.Y;
                if (vX == 0 && vY == 0)
                {
                    vX = 1;
                    vY = 0;
                }

                if (Math.Abs(vY) > Math.Abs(vX))
                {
                    ratio = uY / vY;
                }
                else if (Math.Abs(vX) > 0)
                {
                    ratio = uX / vX;
                }
                else
                {
                    ratio = (uX / vX + uY / vY) / 2;
                }
            }
            ratio = CheckRatio(closestX, closestY, leftLabelCenter, rightLabelCenter, ratio);
        }

        /// <summary>
        /// Rewrites ratios outside [0, 1] as distances beyond the nearer copy, the encoding
        /// Interpolate expects. Below 0 the ratio becomes minus the distance to the left center, at
        /// most -0.0000001; above 1 it becomes 1 plus the distance to the right center, at least
        /// 1.0000001. The clamps stop a projection exactly on a copy center from collapsing back
        /// into the range. Example: left (0,0), projection (-3,0), ratio -0.3 becomes -3.
        /// </summary>
        internal static double CheckRatio(double closestX, double closestY, PointD leftLabelCenter, PointD rightLabelCenter, double ratio)
        {
            if (ratio < 0)
            {
                double dxf = leftLabelCenter.X - closestX;
                double dyf = leftLabelCenter.Y - closestY;
                ratio = Math.Min(-Math.Sqrt(dxf * dxf + dyf * dyf), -0.0000001);
            }
            else if (ratio > 1)
            {
                double dxf = rightLabelCenter.X - closestX;
                double dyf = rightLabelCenter.Y - closestY;
                ratio = Math.Max(Math.Sqrt(dxf * dxf + dyf * dyf) + 1, 1.0000001);
            }
            return ratio;
        }

        /// <summary>
        /// Overridable hook that delegates to the static CalcDistanceS.
        /// </summary>
        internal virtual double CalcDistance(PointD center, PointD leftLabelCenter, PointD rightLabelCenter, double ratio, double length) {
            return CalcDistanceS(center, leftLabelCenter, rightLabelCenter, ratio, length);
        }

        /// <summary>
        /// Scores a candidate from the squared perpendicular distance length and the ratio; lower
        /// is better. Inside the range it adds how far the ratio lies from the middle, so at equal
        /// distance the central position wins. Beyond either end, the overshoot nearRatio - 1 is
        /// combined with length as a Euclidean norm. Example: length 4 and ratio 0.3 give 4.2;
        /// ratio -2 gives nearRatio 3 and sqrt(16 + 4).
        /// </summary>
        internal static double CalcDistanceS(PointD center, PointD leftLabelCenter, PointD rightLabelCenter, double ratio, double length) {
            double nearRatio = ratio < 0 ? (-ratio) + 1 : ratio;
            if (!(nearRatio < 1)) {
                return Math.Sqrt(length * length + (nearRatio - 1) * (nearRatio - 1));
            }
            return length + Math.Abs(nearRatio - 0.5);
        }

        #endregion

        #region Label placement

        /// <summary>
        /// Default placement: each copy goes to its segment end and moves beside its port only when
        /// it lies on an outer segment and overlaps that port.
        /// </summary>
        internal static void PlaceLabels(OrientedRectangle leftLabel, OrientedRectangle rightLabel, LabelLayoutContext srcLine) {
            PlaceLabels(leftLabel, rightLabel, srcLine, LabelPlacementMode.Automatic, LabelPlacementMode.Automatic);
        }

        /// <summary>
        /// Forces the choice at each end: true places the copy beside the port, false at the
        /// segment end, with no overlap test.
        /// </summary>
        private static void PlaceLabels(OrientedRectangle leftLabel, OrientedRectangle rightLabel, LabelLayoutContext srcLine, bool avoidSource, bool avoidTarget) {
            PlaceLabels(leftLabel, rightLabel, srcLine, avoidSource ? LabelPlacementMode.BesidePort : LabelPlacementMode.AtPoint, avoidTarget ? LabelPlacementMode.BesidePort : LabelPlacementMode.AtPoint);
        }

        /// <summary>
        /// Places leftLabel at the segment start and rightLabel at its end, both at the label's
        /// preferred size and the same angle, each according to its mode.
        /// </summary>
        private static void PlaceLabels(OrientedRectangle leftLabel, OrientedRectangle rightLabel, LabelLayoutContext srcLine, LabelPlacementMode leftMode, LabelPlacementMode rightMode) {
            Segment line = srcLine.Line;
            PointD point = line.Start;
            PointD point2 = line.End;
            var edge = srcLine.Label.Owner as IEdge;
            double num;
            // Same degenerate-length handling as GetGeometry, but with a 0.0001 stretch and the
            // direction taken from source port location minus target port location only. When
            // those locations differ, the stretched end is written back into the context's
            // Segment.
            if (line.GetLength() == 0) {
                var sourcePosition = edge.SourcePort.GetLocation();
                var targetPosition = edge.TargetPort.GetLocation();
                var dx = sourcePosition.X - targetPosition.X;
                var dy = sourcePosition.Y - targetPosition.Y;
                if (dx == 0 && dy == 0)
                {
                    point2 = new PointD(point.X + 0.0001, point.Y);
                }
                else
                {
                    var length = Math.Sqrt(dx * dx + dy * dy);
                    var oldLine = line;
                    point2 = new PointD(point.X + 0.0001 * dx / length, point.Y + 0.0001 * dy / length);
                    oldLine.End = point2;
                }
            }
            num = srcLine.Angle;
            if (srcLine.AutoRotation) {
                num = GetAutoRotationAngle(line.GetVector(), srcLine.Angle);
            }
            leftLabel.Size = srcLine.Label.PreferredSize;
            rightLabel.Size = srcLine.Label.PreferredSize;
            // Both labels always take the computed angle.
            leftLabel.Angle = num;
            // Automatic mode, the final else, tries the segment start first and falls back to
            // beside the source only on the first segment when Overlaps reports a hit.
            if (leftMode == LabelPlacementMode.AtPoint) {
                PlaceAtPoint(leftLabel, point, srcLine);
            } else if (leftMode == LabelPlacementMode.BesidePort) {
                PlaceBesideSource(leftLabel, srcLine);
            } else {
                PlaceAtPoint(leftLabel, point, srcLine);
                if (srcLine.IsFirstSegment && Overlaps(srcLine.SourceBounds, leftLabel)) {
                    PlaceBesideSource(leftLabel, srcLine);
                }
            }
            rightLabel.Angle = num;
            if (rightMode == LabelPlacementMode.AtPoint) {
                PlaceAtPoint(rightLabel, point2, srcLine);
                return;
            }
            if (rightMode == LabelPlacementMode.BesidePort) {
                PlaceBesideTarget(rightLabel, srcLine);
                return;
            }
            PlaceAtPoint(rightLabel, point2, srcLine);
            if (srcLine.IsLastSegment && Overlaps(srcLine.TargetBounds, rightLabel)) {
                PlaceBesideTarget(rightLabel, srcLine);
            }
        }

        /// <summary>
        /// Passes 5 as the tolerance argument to RectD.Intersects for the port box against the
        /// oriented label.
        /// </summary>
        private static bool Overlaps(RectD rect, IOrientedRectangle label) {
            return rect.Intersects(label, 5);
        }

        /// <summary>
        /// Centers rect relative to point on the segment. OnEdge labels sit on the point, shifted
        /// perpendicular by |Offset| when Offset is non-zero. Side labels are first pushed far out
        /// along the chosen normal so they are clear of the line. The smallest corner distance to
        /// the segment line is then measured, and the label is pulled back until that corner is
        /// exactly |Distance + Offset| away, which holds for any rotation.
        /// </summary>
        internal static void PlaceAtPoint(OrientedRectangle rect, PointD point, LabelLayoutContext line) {
            Segment segment = line.Line;
            EdgeSides sideOfEdge = line.SideOfEdge;
            PointD vector = segment.GetVector();
            PointD up;
            if (sideOfEdge == EdgeSides.OnEdge) {
                if (line.Offset == 0) {
                    rect.SetCenter(point);
                    return;
                }
                up = CalcNormal(vector, true, line.Offset, false);
                up *= Math.Abs(line.Offset);
                rect.SetCenter(point + up);
                return;
            }
            bool horizontal = sideOfEdge == EdgeSides.LeftOfEdge || sideOfEdge == EdgeSides.RightOfEdge;
            bool flip = sideOfEdge == EdgeSides.LeftOfEdge || sideOfEdge == EdgeSides.BelowEdge;
            double distance = line.Distance + line.Offset;
            PointD normal = CalcNormal(vector, horizontal, distance, flip);
            // Example: distance 5 and an axis-aligned 20 by 10 label beside a horizontal segment.
            // The push is 35, the nearest corners end 30 away, and pulling back by 25 leaves them
            // 5 away.
            normal *= Math.Abs(distance) + rect.Width + rect.Height;
            PointD center = point + normal;
            rect.SetCenter(center);
            PointD[] corners = CalcShape(rect);
            double minDistance = double.MaxValue;
            for (int i = 0; i < corners.Length; i++) {
                minDistance = Math.Min(minDistance, corners[i].DistanceToLine(segment.Start, segment.End));
            }
            PointD back = new PointD(-normal.X, -normal.Y).Normalized;
            back *= minDistance - Math.Abs(distance);
            center += back;
            rect.SetCenter(center);
        }

        /// <summary>
        /// Unit normal of vector, oriented for the requested side. For left and right placements,
        /// (-y, x) is negated when the sign of distance means up, toggled by flip. For above and
        /// below placements, the normal's clockwise angle from the x-axis decides, so the result is
        /// oriented by up or down rather than by the segment's direction.
        /// </summary>
        private static PointD CalcNormal(PointD vector, bool horizontal, double distance, bool flip) {
            PointD result = CalcNormal(vector);
            if (horizontal) {
                if (IsDirectionUp(distance) ^ flip) {
                    result = new PointD(-result.X, -result.Y);
                }
            }
            else {
                var angle = ComputeClockwiseAngle(XAxis, result);
                // ComputeClockwiseAngle returns 2π rather than 0 for a vector along +x, which
                // would otherwise fall into the angle >= π branch.
                if (angle == 2 * Math.PI) {
                    angle = 0;
                }
                if ((angle >= Math.PI && (IsDirectionUp(distance) ^ flip)) || (angle < Math.PI && (IsDirectionDown(distance) ^ flip))) {
                    result = new PointD(-result.X, -result.Y);
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses the context's line so Start is the target end, lets PlaceBesidePort work from
        /// there, then restores the line because the context is shared with the caller's loop.
        /// </summary>
        private static void PlaceBesideTarget(OrientedRectangle rect, LabelLayoutContext line) {
            var oldLine = line.Line;
            line.Line = new Segment(oldLine.End, oldLine.Start);
            PlaceBesidePort(rect, false, line);
            line.Line = oldLine;
        }

        private static void PlaceBesideSource(OrientedRectangle rect, LabelLayoutContext line) {
            PlaceBesidePort(rect, true, line);
        }

        /// <summary>
        /// Positions rect just outside the port bounds on the side the segment leaves through, then
        /// measures the gap with ComputeDistance. If the gap is under 2.5 or over 6, and the
        /// segment's far end lies past the box on the other axis by more than half the label plus
        /// 5, the perpendicular direction is tried. The saved anchor is restored if that attempt
        /// leaves a gap under 2.5, or a gap larger than the first one while the first was above
        /// 2.5.
        /// </summary>
        private static void PlaceBesidePort(OrientedRectangle rect, bool atSource, LabelLayoutContext line) {
            RectD boundingBox = atSource ? line.SourceBounds : line.TargetBounds;
            var anchor = line.Line.Start;
            var target = line.Line.End;

            var relativeDirection = ComputeRelativeDirection(anchor, target);
            SetOrientedRectanglePositionRelativeToBounds(relativeDirection, rect, boundingBox, atSource, line);

            var position = rect.Anchor.ToPointD();

            double distance = ComputeDistance(boundingBox, rect);
            var centerRect = rect.GetBounds();

            bool retry;
            if (distance < 2.5 || distance > 6) {
                if ((relativeDirection == 0 || relativeDirection == 1) && Math.Abs(anchor.X - target.X) > 0.0001 && (target.X < boundingBox.X - 5 - centerRect.Width * 0.5 || target.X > boundingBox.X + boundingBox.Width + 5 + centerRect.Width * 0.5)) {
                    retry = true;
                } else if ((relativeDirection == 2 || relativeDirection == 3) && Math.Abs(anchor.Y - target.Y) > 0.0001) {
                    retry = target.Y < boundingBox.Y - 5 - centerRect.Height * 0.5 || target.Y > boundingBox.Y + boundingBox.Height + 5 + centerRect.Height * 0.5;
                } else {
                    retry = false;
                }
            } else {
                retry = false;
            }
            if (retry) {
                SetOrientedRectanglePositionRelativeToBounds(ComputeAlternativeDirection(anchor, target), rect, boundingBox, atSource, line);
                double newDistance = ComputeDistance(boundingBox, rect);
                if (newDistance < 2.5 || newDistance > distance && distance > 2.5) {
                    rect.Anchor = position;
                }
            }
        }

        /// <summary>
        /// Gap between the port box and the label. Labels with an axis-aligned up vector get the
        /// exact rectangle distance; an intersection gives 0. Otherwise, on each axis where the
        /// label center lies outside the box, the facing label corner is tested against the box
        /// edge or box corner, and the smallest squared value wins.
        /// </summary>
        private static double ComputeDistance(RectD boundingBox, IOrientedRectangle rect) {
            if (rect.IsAxisAligned()) {
                return boundingBox.DistanceTo(ComputeLabelRect(rect));
            }
            if(boundingBox.Intersects(rect, 0.0001)) {
                return 0;
            }
            double result = double.MaxValue;

            var position = rect.GetCenter();

            var leftX = position.X < boundingBox.X;
            var rightX = boundingBox.MaxX < position.X;

            //Test horizontal edge of target box with corners of the label
            if (leftX | rightX) {
                var corner = GetCorner(rect, leftX, true);
                var topY = corner.Y < boundingBox.Y;
                var bottomY = boundingBox.MaxY < corner.Y;

                if (!(topY | bottomY)) {
                    var diff = leftX ? boundingBox.X - corner.X : corner.X - boundingBox.MaxX;
                    result = diff * diff;
                } else {
                    // The facing corner also lies beyond the box on the other axis, so the measure
                    // is from the nearest box corner to the label side ending at that corner.
                    // FindNearestPointDistance returns a squared value, like diff * diff.
                    var start = leftX ? topY ? boundingBox.TopLeft : boundingBox.BottomLeft : topY ? boundingBox.TopRight : boundingBox.BottomRight;
                    var other = GetCorner(rect, topY, false);

                    result = FindNearestPointDistance(start, corner, other);
                }
            }

            //Test vertical edge of target box with corners of the label
            bool topY2 = position.Y < boundingBox.Y, bottomY2 = boundingBox.MaxY < position.Y;
            if (topY2 | bottomY2) {
                var corner2 = GetCorner(rect, topY2, false);
                bool leftX2 = corner2.X < boundingBox.X, rightX2 = boundingBox.MaxX < corner2.X;
                if (!(leftX2 | rightX2)) {
                    var diff = topY2 ? boundingBox.Y - corner2.Y : corner2.Y - boundingBox.MaxY;
                    result = Math.Min(result, diff * diff);
                } else {
                    var start = topY2 ? leftX2 ? boundingBox.TopLeft : boundingBox.TopRight : leftX2 ? boundingBox.BottomLeft : boundingBox.BottomRight;
                    var other = GetCorner(rect, leftX2, true);

                    result = Math.Min(result, FindNearestPointDistance(start, corner2, other));
                }
            }

            // Every candidate was squared, so one square root yields the distance.
            return Math.Sqrt(result);
        }

        /// <summary>
        /// Picks the label corner facing the box from the signs of the up vector; alongHeight
        /// selects the horizontal or vertical test and isLeftLabel the box's side. The corner
        /// helpers follow CalcShape: the anchor is bottom-left, up * Height reaches top-left, and
        /// (-UpY, UpX) * Width reaches the right side.
        /// </summary>
        private static PointD GetCorner(IOrientedRectangle rect, bool isLeftLabel, bool alongHeight) {
            if (alongHeight) {
                if (rect.UpX * rect.UpY < 0) {
                    if (rect.UpX > 0 ^ isLeftLabel) {
                        return GetBottomLeft(rect);
                    }
                    return GetTopRight(rect);
                }
                if (rect.UpX > 0 ^ isLeftLabel) {
                    return GetBottomRight(rect);
                }
                return GetTopLeft(rect);
            }
            if (rect.UpX * rect.UpY < 0) {
                if (rect.UpX > 0 ^ isLeftLabel) {
                    return GetTopLeft(rect);
                }
                return GetBottomRight(rect);
            }
            if (rect.UpX > 0 ^ isLeftLabel) {
                return GetBottomLeft(rect);
            }
            return GetTopRight(rect);
        }

        private static PointD GetBottomLeft(IOrientedRectangle rect) {
            return new PointD(rect.AnchorX, rect.AnchorY);
        }

        private static PointD GetTopLeft(IOrientedRectangle rect) {
            return new PointD(rect.AnchorX + rect.UpX * rect.Height, rect.AnchorY + rect.UpY * rect.Height);
        }

        private static PointD GetTopRight(IOrientedRectangle rect) {
            return new PointD(rect.AnchorX + rect.UpX * rect.Height - rect.UpY * rect.Width, rect.AnchorY + rect.UpY * rect.Height + rect.UpX * rect.Width);
        }

        private static PointD GetBottomRight(IOrientedRectangle rect) {
            return new PointD(rect.AnchorX - rect.UpY * rect.Width, rect.AnchorY + rect.UpX * rect.Width);
        }

        /// <summary>
        /// The CenterTo* helpers return half-diagonal vectors from the center to one corner.
        /// Opposite corners are negatives of each other; for example CenterToTopRight equals minus
        /// CenterToBottomLeft.
        /// </summary>
        private static PointD CenterToTopRight(IOrientedRectangle rect) {
            return new PointD(0.5 * (rect.UpX * rect.Height - rect.UpY * rect.Width), 0.5 * (rect.UpY * rect.Height + rect.UpX * rect.Width));
        }

        private static PointD CenterToBottomRight(IOrientedRectangle rect) {
            return new PointD(0.5 * (-rect.UpX * rect.Height - rect.UpY * rect.Width), 0.5 * (-rect.UpY * rect.Height + rect.UpX * rect.Width));
        }

        private static PointD CenterToBottomLeft(IOrientedRectangle rect) {
            return new PointD(0.5 * (-rect.UpX * rect.Height + rect.UpY * rect.Width), 0.5 * (-rect.UpY * rect.Height - rect.UpX * rect.Width));
        }

        private static PointD CenterToTopLeft(IOrientedRectangle rect) {
            return new PointD(0.5 * (rect.UpX * rect.Height + rect.UpY * rect.Width), 0.5 * (rect.UpY * rect.Height - rect.UpX * rect.Width));
        }

        /// <summary>
        /// Squared distance from a to segment b–c. fPos is a's projection parameter along b to c:
        /// interior projections use Pythagoras, the others use the nearer endpoint, and a
        /// zero-length b–c gives the distance to b. Example: a (0,0), b (1,-1), c (1,1) give fPos
        /// 0.5 and 2 - 0.25 * 4 = 1.
        /// </summary>
        private static double FindNearestPointDistance(PointD a, PointD b, PointD c)
        {
            var dx = c.X - b.X;
            var dy = c.Y - b.Y;

            var px = a.X - b.X;
            var py = a.Y - b.Y;

            var len = dx * dx + dy * dy;

            if (len > 0) {
                var fPos = (px * dx + py * dy) / len;
                if (fPos > 0 && fPos < 1)
                    return Math.Max(0, px * px + py * py - fPos * fPos * len);
                if (fPos <= 0)
                    return px * px + py * py;
                var dx1 = a.X - c.X;
                var dy1 = a.Y - c.Y;
                return dx1 * dx1 + dy1 * dy1;
            } else {
                return px * px + py * py;
            }
        }

        /// <summary>
        /// For the four axis-aligned up vectors, the exact rectangle is built from anchor, width
        /// and height, swapped when up is horizontal, matching CalcShape's corners. Any other
        /// orientation falls back to GetBounds.
        /// </summary>
        private static RectD ComputeLabelRect(IOrientedRectangle rect) {
            if (rect.UpX == 0 && rect.UpY == -1) {
                return new RectD(rect.AnchorX, rect.AnchorY - rect.Height, rect.Width, rect.Height);
            }
            if (rect.UpX == 0 && rect.UpY == 1) {
                return new RectD(rect.AnchorX - rect.Width, rect.AnchorY, rect.Width, rect.Height);
            }
            if (rect.UpX == 1 && rect.UpY == 0) {
                return new RectD(rect.AnchorX, rect.AnchorY, rect.Height, rect.Width);
            }
            if (rect.UpX == -1 && rect.UpY == 0) {
                return new RectD(rect.AnchorX - rect.Height, rect.AnchorY - rect.Width, rect.Height, rect.Width);
            }
            return rect.GetBounds();
        }

        /// <summary>
        /// Perpendicular counterpart of ComputeRelativeDirection. A mainly horizontal segment
        /// yields 0 or 1 by the sign of its y-change; a mainly vertical one yields 2 or 3 by the
        /// sign of its x-change. Ties count as vertical.
        /// </summary>
        private static sbyte ComputeAlternativeDirection(PointD anchor, PointD target) {
            var relativeTarget = target - anchor;
            if (!(Math.Abs(relativeTarget.X) > Math.Abs(relativeTarget.Y))) {
                if (!(relativeTarget.X < 0)) {
                    return 3;
                }
                return 2;
            }
            return (sbyte)(relativeTarget.Y > 0 ? 1 : 0);
        }

        /// <summary>
        /// Puts the label center beside boundingBox on the side given by direction, on the
        /// segment's line shifted by the side offset. For directions 0 and 1, y is fixed 5 units
        /// plus half the label height outside the box's top or bottom, but not past the segment
        /// end's y, and x follows the shifted line to that y. Directions 2 and 3 swap the roles of
        /// x and y. If the result lies nearer the segment's far end than its start, the label goes
        /// to the segment midpoint instead.
        /// </summary>
        private static void SetOrientedRectanglePositionRelativeToBounds(sbyte direction, OrientedRectangle rect, RectD boundingBox, bool isWest, LabelLayoutContext line) {
            var sideOfEdge = line.SideOfEdge;
            Segment myLine = line.Line;
            var anchor = myLine.Start;
            var target = myLine.End;
            // normal holds the segment vector itself; its component ratio acts as the slope when
            // solving for x or y below.
            var normal = myLine.GetVector();

            var angle = ComputeClockwiseAngle(normal, XAxis);

            var center = rect.GetBounds();
            // OnEdge labels use Offset alone and side labels Distance + Offset, as in
            // PlaceAtPoint. The sign of this value feeds the down test.
            var distance = sideOfEdge == EdgeSides.OnEdge ? line.Offset : line.Distance + line.Offset;

            var down = IsDirectionDown(distance);

            double x, y;
            if (direction == 0 || direction == 1) {
                var downDirection = isWest ^ (direction == 1);
                var rightDirection = direction == 0 && angle <= 1.5708963267948965 || direction == 1 && angle <= 4.712488980384689;

                bool alternate;
                switch (sideOfEdge) {
                    case EdgeSides.LeftOfEdge:
                        alternate = downDirection ^ !down;
                        break;
                    case EdgeSides.RightOfEdge:
                        alternate = downDirection ^ down;
                        break;
                    case EdgeSides.AboveEdge:
                        alternate = rightDirection ^ !down;
                        break;
                    case EdgeSides.BelowEdge:
                        alternate = rightDirection ^ down;
                        break;
                    default:
                        alternate = downDirection ^ down;
                        break;
                }

                // Example: box y from 100 to 160, label height 20, direction 0 and target.Y 50
                // give y = max(50, 85) = 85.
                y = direction == 0 ? Math.Max(target.Y, boundingBox.Y - 5 - center.Height * 0.5) : Math.Min(target.Y, boundingBox.Y + boundingBox.Height + 5 + center.Height * 0.5);
                PointD anchorToCenter;
                if(sideOfEdge == EdgeSides.OnEdge) {
                    anchorToCenter = PointD.Origin;
                } else {
                    // The label's rotation relative to the segment angle. Its quadrant, together
                    // with direction and alternate, picks the half-diagonal added to the offset.
                    var relativeCenterAngle = NormalizeAngle(rect.Angle - angle);
                    if (relativeCenterAngle < Math.PI / 2.0) {
                        anchorToCenter = (direction == 0) ^ !alternate ? CenterToTopRight(rect) : CenterToBottomLeft(rect);
                    } else if (relativeCenterAngle < Math.PI) {
                        anchorToCenter = (direction == 0) ^ !alternate ? CenterToBottomRight(rect) : CenterToTopLeft(rect);
                    } else if (relativeCenterAngle < 4.71238898038469) {
                        anchorToCenter = (direction == 0) ^ !alternate ? CenterToBottomLeft(rect) : CenterToTopRight(rect);
                    } else {
                        anchorToCenter = (direction == 0) ^ !alternate ? CenterToTopLeft(rect) : CenterToBottomRight(rect);
                    }
                }

                // A quarter turn from the segment angle, its sign chosen by alternate and the
                // angle's half-plane, scaled by |distance|. The y component is negated to turn a
                // clockwise angle back into a vector: clockwise angle 3π/2 gives (0, 1) for unit
                // length.
                var alternateAngle = (angle < Math.PI) ^ !alternate ? angle + Math.PI / 2.0 : angle - Math.PI / 2.0;
                var absDistance = Math.Abs(distance);
                var orthogonalDirection = new PointD(absDistance * Math.Cos(alternateAngle), -absDistance * Math.Sin(alternateAngle));
                var anchorToProject = anchorToCenter + orthogonalDirection;

                // Moves along the segment direction from anchor plus the side offset to the fixed
                // y. A horizontal segment (normal.Y == 0) keeps the offset x.
                x = normal.Y == 0 ? anchor.X + anchorToProject.X : anchor.X + anchorToProject.X + normal.X / normal.Y * (y - anchor.Y - anchorToProject.Y);

                rect.SetCenter(new PointD(x, y));
            } else {
                var westDirection = isWest ^ (direction == 3);
                bool alternate2;
                switch (sideOfEdge) {
                    case EdgeSides.LeftOfEdge:
                        alternate2 = westDirection ^ !down;
                        break;
                    case EdgeSides.RightOfEdge:
                        alternate2 = westDirection ^ down;
                        break;
                    case EdgeSides.AboveEdge:
                        alternate2 = !down;
                        break;
                    case EdgeSides.BelowEdge:
                        alternate2 = down;
                        break;
                    default:
                        alternate2 = westDirection ^ down;
                        break;
                }
                x = direction == 2 ? Math.Max(target.X, boundingBox.X - 5 - center.Width * 0.5) : Math.Min(target.X, boundingBox.X + boundingBox.Width + 5 + center.Width * 0.5);
                PointD anchorToCenter;
                if(sideOfEdge == EdgeSides.OnEdge) {
                    anchorToCenter = PointD.Origin;
                } else {
                    var relativeCenterAngle = NormalizeAngle(rect.Angle - angle);
                    if (relativeCenterAngle < Math.PI / 2.0) {
                        anchorToCenter = (direction == 2) ^ !alternate2 ? CenterToTopRight(rect) : CenterToBottomLeft(rect);
                    } else if (relativeCenterAngle < Math.PI) {
                        anchorToCenter = (direction == 2) ^ !alternate2 ? CenterToBottomRight(rect) : CenterToTopLeft(rect);
                    } else if (relativeCenterAngle < 4.71238898038469) {
                        anchorToCenter = (direction == 2) ^ !alternate2 ? CenterToBottomLeft(rect) : CenterToTopRight(rect);
                    } else {
                        anchorToCenter = (direction == 2) ^ !alternate2 ? CenterToTopLeft(rect) : CenterToBottomRight(rect);
                    }
                }

                // Same quarter-turn choice as the horizontal branch, with the half-plane test
                // replaced by whether the segment angle lies between the two vertical directions.
                var angle2 = (Math.PI / 2.0 < angle && angle < 4.71238898038469) ^ !alternate2 ? angle + Math.PI / 2.0 : angle - Math.PI / 2.0;

                var absDistance = Math.Abs(distance);
                var orthogonalDirection = new PointD(absDistance * Math.Cos(angle2), -absDistance * Math.Sin(angle2));
                var anchorToProject = anchorToCenter + orthogonalDirection;

                y = normal.X == 0 ? anchor.Y + anchorToProject.Y : anchor.Y + anchorToProject.Y + normal.Y / normal.X * (x - anchor.X - anchorToProject.X);

                rect.SetCenter(new PointD(x, y));
            }

            var labelCenter = rect.GetCenter();
            // For the target end the line arrives already reversed by PlaceBesideTarget. Reversing
            // it once more hands PlaceAtPoint the source-to-target orientation, and the reversed
            // line is put back afterwards.
            if (labelCenter.DistanceTo(anchor) > labelCenter.DistanceTo(target)) {
                var half = new PointD((anchor.X + target.X) / 2.0, (anchor.Y + target.Y) / 2.0);
                if (isWest) {
                    PlaceAtPoint(rect, half, line);
                    return;
                }
                var oldLine = line.Line;
                line.Line = new Segment(myLine.End, myLine.Start);
                PlaceAtPoint(rect, half, line);
                line.Line = oldLine;
            }
        }

        /// <summary>
        /// Codes the segment's dominant direction: 2 or 3 when mostly horizontal (3 when x grows),
        /// 0 or 1 otherwise (0 when y shrinks). Ties count as vertical. Example: anchor (0,0) and
        /// target (5,-8) give 0.
        /// </summary>
        private static sbyte ComputeRelativeDirection(PointD anchor, PointD target) {
            var relativeTarget = target - anchor;

            if (Math.Abs(relativeTarget.X) > Math.Abs(relativeTarget.Y)) {
                return (sbyte) (relativeTarget.X > 0 ? 3 : 2);
            }
            return (sbyte)(relativeTarget.Y < 0 ? 0 : 1);
        }

        #endregion

        #region Path and angle helpers

        /// <summary>
        /// Turns the SideOfEdge flags into the concrete sides tried for one segment: OnEdge first,
        /// then one side in a left slot and one in a right slot. LeftOfEdge and RightOfEdge fill
        /// their slots when set. Otherwise AboveEdge and BelowEdge fill them, swapped by leftSide
        /// according to the segment's clockwise angle. A flags value with none of the five sides
        /// gives an empty list, and that segment contributes nothing.
        /// </summary>
        internal static IList<EdgeSides> GetAlignments(PointD point, PointD point2, EdgeSides sides) {
            var result = new List<EdgeSides>();
            if ((sides & EdgeSides.OnEdge) == EdgeSides.OnEdge) {
                result.Add(EdgeSides.OnEdge);
            }

            // new PointD(1, 0) is the same vector as XAxis.
            double angle = ComputeClockwiseAngle(point2 - point, new PointD(1, 0));
            bool leftSide = angle < Math.PI/2.0 || angle >= 4.71238898038469;

            bool above = (sides & EdgeSides.AboveEdge) == EdgeSides.AboveEdge;
            bool below = (sides & EdgeSides.BelowEdge) == EdgeSides.BelowEdge;

            if ((sides & EdgeSides.LeftOfEdge) == EdgeSides.LeftOfEdge) {
                result.Add(EdgeSides.LeftOfEdge);
            } else if (leftSide && above) {
                result.Add(EdgeSides.AboveEdge);
            } else if (!leftSide && below) {
                result.Add(EdgeSides.BelowEdge);
            }

            if ((sides & EdgeSides.RightOfEdge) == EdgeSides.RightOfEdge) {
                result.Add(EdgeSides.RightOfEdge);
            } else if (leftSide && below) {
                result.Add(EdgeSides.BelowEdge);
            } else if (!leftSide && above) {
                result.Add(EdgeSides.AboveEdge);
            }

            return result;
        }

        /// <summary>
        /// Flattens a GeneralPath to the end point of each element. Curves contribute only their
        /// end point, dropping control points; Close repeats the last MoveTo point; the 6-element
        /// buffer holds up to three coordinate pairs per element. A null path gives an empty array.
        /// Example: MoveTo (0,0), a cubic ending at (10,10), then Close give (0,0), (10,10), (0,0).
        /// </summary>
        internal static PointD[] CalculatePath(GeneralPath path) {
            if (path == null) {
                return new PointD[0];
            }
            var points = new List<PointD>();
            var e = path.CreateCursor();
            var arr = new double[6];
            double lastX = 0, lastY = 0;
            while (e.MoveNext()) {
                var segment = e.GetCurrent(arr);
                double x, y;
                switch (segment) {
                    case PathType.MoveTo:
                        x = lastX = arr[0];
                        y = lastY = arr[1];
                        break;
                    case PathType.LineTo:
                        x = arr[0];
                        y = arr[1];
                        break;
                    case PathType.QuadTo:
                        x = arr[2];
                        y = arr[3];
                        break;
                    case PathType.CubicTo:
                        x = arr[4];
                        y = arr[5];
                        break;
                    case PathType.Close:
                        x = lastX;
                        y = lastY;
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected path type: " + segment);
                }
                points.Add(new PointD(x, y));
            }
            return points.ToArray();
        }

        /// <summary>
        /// True when the 2D cross product of vector and normal is positive; parallel vectors give
        /// false.
        /// </summary>
        private static bool LeftPoint(PointD vector, PointD normal) {
            var crossProduct = vector.X*normal.Y - vector.Y*normal.X;
            return crossProduct > 0;
        }

        private static PointD XAxis {
            get {
                return new PointD(1, 0);
            }
        }

        /// <summary>
        /// Subtracting Angle applies the user angle relative to the segment direction.
        /// NormalizeAngle keeps the result within [0, 2π].
        /// </summary>
        internal static double GetAutoRotationAngle(PointD direction, double angle) {
            return NormalizeAngle(ComputeClockwiseAngle(direction, XAxis) - angle);
        }

        /// <summary>
        /// Takes the arccosine of the normalized dot product, then mirrors it to 2π minus that
        /// value when the cross product of p and p2 is not positive, giving a value in (0, 2π].
        /// Vectors pointing the same way give 2π. Example: p (0,1) and p2 (1,0) give π/2, the cross
        /// product is -1, and the result is 3π/2.
        /// </summary>
        internal static double ComputeClockwiseAngle(PointD p, PointD p2) {
            double cosine = p.ScalarProduct(p2) / (p.VectorLength * p2.VectorLength);
            double ang;
            // Rounding can push the cosine just outside [-1, 1], where Math.Acos returns NaN.
            if (cosine > 1) ang = 0;
            else if (cosine < -1) ang = Math.PI;
            else ang = Math.Acos(Math.Min(1, cosine));
            if (!LeftPoint(p, p2)) ang = 2 * Math.PI - ang;
            return ang;
        }

        /// <summary>
        /// Rotates vector by a quarter turn to (-y, x) and scales it to unit length.
        /// </summary>
        internal static PointD CalcNormal(PointD vector) {
            var lH = vector.VectorLength;
            return new PointD(-vector.Y / lH, vector.X / lH);
        }

        /// <summary>
        /// Corners in the fixed order: anchor, anchor + up * height, that point plus (-upY, upX) *
        /// width, and anchor + (-upY, upX) * width. With up (0, -1) and anchor (x, y), these are
        /// the bottom-left, top-left, top-right and bottom-right corners of the box x..x+w, y-h..y.
        /// </summary>
        internal static PointD[] CalcShape(IOrientedRectangle rect) {
            var width = rect.Width;
            var height = rect.Height;
            var x = rect.AnchorX;
            var y = rect.AnchorY;
            var upX = rect.UpX;
            var upY = rect.UpY;

            var x1 = x + upX*height;
            var y1 = y + upY*height;
            var x2 = x1 - upY*width;
            var y2 = y1 + upX*width;
            var x3 = x - upY*width;
            var y3 = y + upX*width;

            return new[]{new PointD(x, y), new PointD(x1, y1), new PointD(x2, y2), new PointD(x3, y3)};
        }

        /// <summary>
        /// Treats +0.0 as down by checking the sign of 1 / distance, so a zero Offset or Distance
        /// still picks a direction from its sign bit. IsDirectionUp below treats -0.0 as up the
        /// same way.
        /// </summary>
        private static bool IsDirectionDown(double distance) {
            var m0 = distance == 0 && double.IsPositiveInfinity(1 / distance);
            return distance > 0 || m0;
        }

        private static bool IsDirectionUp(double distance) {
            var m0 = distance == 0 && double.IsNegativeInfinity(1 / distance);
            return distance < 0 || m0;
        }

        /// <summary>
        /// Wraps by whole turns into [0, 2π]; exactly 2π is left unchanged. Example: -π/2 becomes
        /// 3π/2.
        /// </summary>
        internal static double NormalizeAngle(double ang) {
            while (ang < 0) ang += 2 * Math.PI;
            while (ang > 2 * Math.PI) ang -= 2 * Math.PI;
            return ang;
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Mutable bundle of what a placement needs for one segment and side. Loops create one
        /// instance and reassign Line, SideOfEdge and the first/last flags. SourceBounds and
        /// TargetBounds are fixed from the edge's ports at construction, so the label's owner must
        /// already be an edge then.
        /// </summary>
        internal class LabelLayoutContext {
            public LabelLayoutContext(Segment line, double ratio, double distance, double offset, EdgeSides sideOfEdge, double angle, bool autoRotation, bool isFirstSegment, bool isLastSegment, ILabel label) {
                Line = line;
                Ratio = ratio;
                Distance = distance;
                Offset = offset;
                SideOfEdge = sideOfEdge;
                Angle = angle;
                AutoRotation = autoRotation;
                IsFirstSegment = isFirstSegment;
                IsLastSegment = isLastSegment;
                Label = label;
                var edge = label.Owner as IEdge;
                SourceBounds = EdgeSegmentLabelModel.GetPortBounds(edge.SourcePort);
                TargetBounds = EdgeSegmentLabelModel.GetPortBounds(edge.TargetPort);
            }

            public Segment Line { get; set; }

            public double Ratio { get; set; }

            public double Distance { get; set; }

            public double Offset { get; set; }

            public EdgeSides SideOfEdge { get; set; }

            public double Angle { get; set; }

            public bool AutoRotation { get; set; }

            public bool IsFirstSegment { get; set; }

            public bool IsLastSegment { get; set; }

            public ILabel Label { get; set; }

            public RectD SourceBounds { get; private set; }

            public RectD TargetBounds { get; private set; }
        }

        /// <summary>
        /// A straight line between two points.
        /// </summary>
        internal sealed class Segment {
            /// <summary>
            /// Segments are mutable and shared by reference; the zero-length handling writes to
            /// End, and every holder of the segment sees the change.
            /// </summary>
            public Segment(PointD start, PointD end) {
                Start = start;
                End = end;
            }

            internal PointD Start { get; set; }

            internal PointD End { get; set; }

            public double GetLength() {
                return Start.DistanceTo(End);
            }

            public PointD GetVector() {
                return End - Start;
            }

            /// <summary>
            /// Returns the index of the first point with the smallest distance to this segment.
            /// Ties keep the earlier point; an empty array gives -1.
            /// </summary>
            public int FindClosestPoint(PointD[] points) {
                double smallestDistance = double.MaxValue;

                var index = -1;
                for (var j = 0; j < points.Length; j++) {
                    var dist = points[j].DistanceToSegment(Start, End);
                    if (!(dist < smallestDistance)) continue;

                    index = j;
                    smallestDistance = dist;
                }

                return index;
            }
        }

        /// <summary>
        /// Result of GetSegmentPosition: a segment index and the ratio within that segment.
        /// </summary>
        internal class SegmentPosition {
            private int _index;
            private double _ratio;

            public SegmentPosition(int index, double ratio) {
                Index = index;
                Ratio = ratio;
            }

            public int Index {
                get {
                    return _index;
                }
                private set {
                    _index = value;
                }
            }

            public double Ratio {
                get {
                    return _ratio;
                }
                private set {
                    _ratio = value;
                }
            }
        }

        /// <summary>
        /// Placement parameter with private setters. Ratio is measured from the segment start even
        /// for AtTarget, where Index counts segments back from the target end and GetGeometry
        /// mirrors it. AtCenter ignores Index.
        /// </summary>
        internal sealed class EdgeSegmentLabelModelParameter : ILabelModelParameter, ICloneable, IMarkupExtensionConverter {
            private int segmentIndex;
            private double ratio;
            private EdgeSides edgeSide;
            private PlaceAlongEdge placeAlongEdge;
            private ILabelModel labelModelInstance;

            public EdgeSegmentLabelModelParameter(EdgeSegmentLabelModel model, int index, double ratio, EdgeSides side, PlaceAlongEdge placeAlongEdge) {
                Model = model;
                Index = index;
                Ratio = ratio;
                Side = side;
                PlaceAlongEdge = placeAlongEdge;
            }

            /// <summary>
            /// Gets the index of the segment to place the label at.
            /// </summary>
            public int Index {
                get { return segmentIndex; }
                private set { segmentIndex = value; }
            }

            /// <summary>
            /// Gets the ratio of the label on the segment.
            /// </summary>
            public double Ratio {
                get { return ratio; }
                private set { ratio = value; }
            }

            /// <summary>
            /// Side of edge on which to place label.
            /// </summary>
            public EdgeSides Side {
                get { return edgeSide; }
                private set { edgeSide = value; }
            }

            /// <summary>
            /// Where along the edge the segment index is counted from.
            /// </summary>
            public PlaceAlongEdge PlaceAlongEdge {
                get { return placeAlongEdge; }
                private set { placeAlongEdge = value; }
            }

            /// <summary>
            /// Gets the label model instance.
            /// </summary>
            public ILabelModel Model {
                get { return labelModelInstance; }
                private set { labelModelInstance = value; }
            }

            /// <summary>
            /// MemberwiseClone copies the fields shallowly, so the clone shares the same model
            /// instance.
            /// </summary>
            public object Clone() {
                return MemberwiseClone();
            }

            public bool Supports(ILabel label) {
                return label.Owner is IEdge;
            }

            bool IMarkupExtensionConverter.CanConvert(IWriteContext context, object value) {
                return true;
            }

            /// <summary>
            /// Writes the ratio in the caller's convention: for AtTarget it becomes 1 - Ratio,
            /// measured from the target end, undoing the flip in CreateParameterFromTarget.
            /// </summary>
            MarkupExtension IMarkupExtensionConverter.Convert(IWriteContext context, object value) {
                var ratio = PlaceAlongEdge == PlaceAlongEdge.AtTarget ? 1 - Ratio : Ratio;
                return new zaldaNia.Markup.Common.EdgeSegmentLabelModelParameterExtension(Side, PlaceAlongEdge, Index, ratio, Model);
            }
        }

        /// <summary>
        /// position is the candidate's fraction of the total path length, supplied by
        /// GetCandidateParameters and AddIntermediateParameters.
        /// </summary>
        internal delegate ILabelModelParameter ParameterFactory(int index, double ratio, double position, EdgeSides sideOfEdge, PlaceAlongEdge placeAlongEdge);

        #endregion
    }
}
