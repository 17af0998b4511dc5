namespace zaldaNia.Graph.LabelModels
{
    using zaldaNia.GraphML;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.Geometry;
    using zaldaNia.Graph;
    using zaldaNia.Markup;
    using zaldaNia.Markup.Common;

    /// <summary>
    /// A label model for edge labels which places the label relative to one segment of the edge.
    /// This provides a more user-friendly alternative to <see cref="EdgeSegmentLabelModel"/>.
    /// Non-negative segment indices <code>0, 1, 2, ...</code> are counted from the source node,
    /// negative indices <code>-1, -2, ...</code> are counted from the target node
    /// (i.e., <code>-1 - index</code>).
    /// The ratio places the label along the segment, from <code>0</code> at its start to
    /// <code>1</code> at its end. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [GraphML.GraphML(Name = "SmartEdgeLabelModel")]
    public class SmartEdgeLabelModel : ILabelModel, ILookup, ILabelModelParameterFinder
    {
        #region Fields

        private readonly PlaceAlongEdgeParameter atSourceParameter;
        private readonly PlaceAlongEdgeParameterFinder segmentFinder;
        private readonly NearestEdgeSegmentModel edgeSegmentModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartEdgeLabelModel"/> class.
        /// </summary>
        /// <remarks>
        /// Labels can be placed on the edge as well as to the left or right of it.
        /// Also, the default value for autorotation is set to <code>true</code>. 
        /// </remarks>
        public SmartEdgeLabelModel()
        {
            // A single inner segment model handles all geometry; this model reconfigures its
            // Distance and Index before each use, so it is not safe for use from several threads
            // at once.
            edgeSegmentModel = new NearestEdgeSegmentModel(0, 0, true,
                EdgeSides.OnEdge | EdgeSides.LeftOfEdge | EdgeSides.RightOfEdge);
            // Default parameter: the middle of the first segment from the source, on the edge.
            atSourceParameter = new PlaceAlongEdgeParameter(this, 0, 0, 0.5);
            // A margin of 3 makes segments parallel to the label look 3 units closer when the
            // closest segment is chosen.
            segmentFinder = new PlaceAlongEdgeParameterFinder(3);
        }

        #endregion

        /// <summary>
        /// Gets or sets whether the labels should be automatically rotated to fit the slope of the segment.
        /// </summary>
        /// <value>The auto rotation flag, default is <code>true</code>.</value>
        [GraphML.GraphML(Name = "AutoRotation")]
        [DefaultValue(true)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public virtual bool AutoRotation
        {
            get { return edgeSegmentModel.AutoRotation; }
            set { edgeSegmentModel.AutoRotation = value; }
        }

        /// <summary>
        /// Gets or sets the angle by which the label will be rotated additionally.
        /// </summary>
        /// <value>The angle, default is 0.</value>
        /// <remarks>
        /// The given angle defines a clockwise rotation of the label around its own center.
        /// </remarks>
        [GraphML.GraphML(Name = "Angle")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0.0)]
        public virtual double Angle
        {
            get { return edgeSegmentModel.Angle; }
            set { edgeSegmentModel.Angle = value; }
        }

        /// <inheritdoc/>
        public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter layoutParameter)
        {
            // A parameter that is not a PlaceAlongEdgeParameter falls back to the default
            // placement rather than failing.
            PlaceAlongEdgeParameter parameter = layoutParameter as PlaceAlongEdgeParameter ?? (PlaceAlongEdgeParameter)CreateDefaultParameter();
            edgeSegmentModel.Distance = parameter.Distance;
            bool fromTarget = parameter.SegmentIndex < 0;
            // Negative indices count from the target: -1 becomes segment 0 from the target and -3
            // becomes segment 2.
            int segmentIndex = fromTarget ? -(parameter.SegmentIndex + 1) : parameter.SegmentIndex;
            PlaceAlongEdge placement = fromTarget ? PlaceAlongEdge.AtTarget : PlaceAlongEdge.AtSource;
            // Any nonzero distance is passed as right of the edge, so the distance's sign alone
            // selects the side.
            EdgeSides sides = parameter.Distance == 0 ? EdgeSides.OnEdge : EdgeSides.RightOfEdge;
            EdgeSegmentLabelModel.Parameter segmentParameter = new EdgeSegmentLabelModel.Parameter(edgeSegmentModel, segmentIndex, parameter.Ratio, sides, placement);
            return ((ILabelModel)edgeSegmentModel).GetGeometry(label, segmentParameter);
        }

        /// <summary>
        /// Creates a parameter for the given segment of an edge with the given number of segments,
        /// counted from the source or the target depending on the position on the edge.
        /// </summary>
        [NotNull]
        internal ILabelModelParameter CreateParameterForSegment(int segmentCount, int segmentIndex, double distance, double segmentRatio)
        {
            // Segments in the first half are counted from the source; for 5 segments the limit is
            // (5 - 2) / 2 = 1, so indices 0 and 1 use the source.
            if (segmentIndex <= (segmentCount - 2) / 2)
            {
                // With an even count the middle segment, index (count - 2) / 2, switches to the
                // target side once the ratio passes 0.5, so the label is tied to whichever end it
                // is nearer.
                if (segmentCount % 2 != 0 || segmentIndex != (segmentCount - 2) / 2 || !(segmentRatio > 0.5))
                {
                    return CreateAtSourceParameter(segmentIndex, distance, segmentRatio);
                }
            }
            // Counted from the target, the index becomes count - 1 - index and the ratio 1 - ratio;
            // CreateAtTargetParameter stores the index in the negative form and mirrors the ratio back.
            return CreateAtTargetParameter(segmentCount - 1 - segmentIndex, distance, 1 - segmentRatio);
        }

        /// <summary>
        /// Creates a parameter for the segment with the given index counted from the source of the edge.
        /// </summary>
        [NotNull]
        public ILabelModelParameter CreateAtSourceParameter(int segmentIndex, double distance = 0, double segmentRatio = 0.5)
        {
            return new PlaceAlongEdgeParameter(this, segmentIndex, distance, segmentRatio);
        }

        /// <summary>
        /// Creates a parameter for the segment with the given index counted from the target of the edge.
        /// </summary>
        [NotNull]
        public ILabelModelParameter CreateAtTargetParameter(int segmentIndex, double distance = 0, double segmentRatio = 0.5)
        {
            // Stores the index as -1 - index and the ratio as 1 - ratio, so index 0 at ratio 0.2
            // becomes -1 at ratio 0.8.
            return new PlaceAlongEdgeParameter(this, -1 - segmentIndex, distance, 1 - segmentRatio);
        }

        /// <inheritdoc/>
        public ILabelModelParameter CreateDefaultParameter()
        {
            return atSourceParameter;
        }

        #region ILookup

        /// <inheritdoc/>
        public ILookup GetContext(ILabel label, ILabelModelParameter parameter)
        {
            return Lookups.Empty;
        }

        /// <inheritdoc/>
        public object Lookup(Type type)
        {
            if (type == typeof(ILabelModelParameterFinder))
            {
                return this;
            }
            if (type == typeof(ILabelCandidateDescriptorProvider))
            {
                return DefaultLabelCandidateDescriptorProvider.Instance;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Places a label next to the segment between the given points at the given distance.
        /// </summary>
        internal void PlaceAlongSegment(double distance, PointD start, PointD end, bool isFirst, bool isLast, ILabel label, OrientedRectangle labelLayout, OrientedRectangle referenceLayout)
        {
            // The sign of the distance picks the side: positive is right of the segment, negative
            // is left, and zero is on it.
            EdgeSides sides = distance > 0 ? EdgeSides.RightOfEdge : distance < 0 ? EdgeSides.LeftOfEdge : EdgeSides.OnEdge;
            EdgeSegmentLabelModel.PlacementInfo placementInfo = new EdgeSegmentLabelModel.PlacementInfo(
                new EdgeSegmentLabelModel.Segment(start, end), 0, Math.Abs(distance), 0, sides, Angle, AutoRotation, isFirst, isLast, label);
            EdgeSegmentLabelModel.PlaceLabel(labelLayout, referenceLayout, placementInfo);
        }

        /// <inheritdoc/>
        public ILabelModelParameter FindBestParameter(ILabel label, ILabelModel model, IOrientedRectangle layout)
        {
            if (!(label.Owner is IEdge))
            {
                throw new ArgumentException("SmartEdgeLabelModel.findBestParameter() can only handle edge labels.");
            }
            if (!(model is SmartEdgeLabelModel)) {
                throw new ArgumentException("SmartEdgeLabelModel.findBestParameter() requires a SmartEdgeLabelModel.");
            }
            // find edge index, relative ratio, and distance first
            BestSegmentInfo segmentInfo = segmentFinder.GetClosestSegment(label, layout);
            // Distance is set before the inner search so FindBestParameter measures against the
            // label's actual offset from the chosen segment.
            edgeSegmentModel.Distance = ComputeDistanceToEdgeSegment(segmentInfo, layout);
            // Index limits the inner search to the segment already chosen; it is reset to -1
            // afterwards so GetGeometry and later searches see all segments again.
            edgeSegmentModel.Index = segmentInfo.EdgeIndex;
            EdgeSegmentLabelModel.Parameter segmentParameter = (EdgeSegmentLabelModel.Parameter)
                    ((ILabelModelParameterFinder)edgeSegmentModel).FindBestParameter(label, edgeSegmentModel, layout);
            edgeSegmentModel.Index = -1;
            bool fromTarget = segmentParameter.Placement == PlaceAlongEdge.AtTarget;
            // Target placements are converted back to the negative index form that GetGeometry
            // reads.
            return new PlaceAlongEdgeParameter(this,
                    fromTarget ? -1 - segmentParameter.SegmentIndex : segmentParameter.SegmentIndex,
                    edgeSegmentModel.Distance,
                    segmentParameter.Ratio);
        }

        /// <summary>
        /// Returns the distance from the outer label border to the edge line
        /// </summary>
        private static double ComputeDistanceToEdgeSegment(BestSegmentInfo segmentInfo, IOrientedRectangle layout)
        {
            OrientedRectangle labelOBB = new OrientedRectangle(layout);
            // The label is rotated into the segment's local frame so the half-height below is
            // measured across the segment.
            double angle = EdgeSegmentLabelModel.ComputeLocalAngle(segmentInfo.Segment, labelOBB.Angle);
            labelOBB.Angle = angle;
            double edgeDistance = 0.5 * labelOBB.GetBounds().Height;
            double delta = Math.Abs(segmentInfo.Distance);
            // A centre closer than half the half-height snaps onto the edge and gives 0; beyond
            // that the gap is at least 0.001 so the side sign is kept.
            if(delta > 0.5 * edgeDistance) {
                return Math.Max(delta - edgeDistance, 
                        0.001d) * Math.Sign(segmentInfo.Distance);
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Returns the distance between the label and the edge that is described by the given parameter.
        /// </summary>
        /// <exception cref="ArgumentException">If the parameter has not been created by this model type.</exception>
        public double GetDistance([NotNull] ILabelModelParameter layoutParameter)
        {
            PlaceAlongEdgeParameter parameter = layoutParameter as PlaceAlongEdgeParameter;
            if (parameter == null)
            {
                throw new ArgumentException("SmartEdgeLabelModel can't handle " + (layoutParameter == null ? null : layoutParameter.ToString()));
            }
            return parameter.Distance;
        }

        /// <summary>
        /// Finds the edge segment that is closest to a label.
        /// </summary>
        private sealed class PlaceAlongEdgeParameterFinder
        {
            private readonly double fixedDistance;

            public PlaceAlongEdgeParameterFinder(double margin)
            {
                // A negative margin is clamped to 0.
                fixedDistance = Math.Max(0, margin);
            }

            public BestSegmentInfo GetClosestSegment(ILabel label, IOrientedRectangle layout)
            {
                IEdge edge = label.Owner as IEdge;
                PointD labelDirection = EdgeSegmentLabelModel.GetDirectionFromUp(layout.GetUp());
                PointD[] points = EdgeSegmentLabelModel.GetPathPoints(edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetPath());
                // Fewer than two points, or a single segment of near-zero length, give segment 0
                // with a unit direction so callers always get a usable result.
                if (points.Length < 2 || (points.Length == 2 && points[0].DistanceTo(points[1]) < 0.0001d))
                {
                    return new BestSegmentInfo() { EdgeIndex = 0, Distance = 0, Ratio = 0, Segment = new PointD(1, 0) };
                }
                PointD labelCenter = layout.GetCenter();

                double bestLineDistance = double.MaxValue;
                double bestDistance = double.MaxValue;
                int bestIndex = 0;
                double bestRatio = 0;

                for (int i = 0; i < points.Length - 1; i++)
                {
                    PointD start = points[i];
                    PointD end = points[i + 1];
                    double lineDistance;
                    double distance;
                    double ratio;
                    if (start.IsNearlyEqual(end, 0.0001d))
                    {
                        // A degenerate segment gets a large line distance so any real segment
                        // wins.
                        lineDistance = 100000;
                        distance = labelCenter.DistanceTo(start);
                        ratio = 0;
                    }
                    else
                    {
                        // compute projection of labelCenter on the edge segment (start, end)
                        PointD segment = end - start;
                        PointD projection = labelCenter.GetProjectionPoint(start, segment);
                        ratio = ComputeSegmentRatio(projection, start, segment);

                        // when the projection is outside, take the distance to the closest end of the segment
                        if (ratio < 0)
                        {
                            lineDistance = labelCenter.DistanceTo(start);
                            distance = labelCenter.DistanceTo(projection);
                            // Outside the segment, the ratio becomes the signed length of the
                            // overhang past the start: a negative length, not a fraction.
                            ratio *= segment.VectorLength;
                        }
                        else if (ratio > 1)
                        {
                            lineDistance = labelCenter.DistanceTo(end);
                            distance = labelCenter.DistanceTo(projection);
                            // Past the end, the ratio is the positive overhang beyond the end in
                            // length units, so it can be compared with the next segment's negative
                            // overhang at a shared corner.
                            ratio = (ratio - 1) * segment.VectorLength;
                        }
                        else
                        {
                            lineDistance = labelCenter.DistanceTo(projection);
                            distance = lineDistance;
                        }
                        // the sign of the distance tells the side of the segment
                        distance = distance < 0.0001d ? 0 : distance * ComputeSide(start, end, labelCenter);
                    }

                    // A tie at a shared corner, where the previous segment was overshot at its end
                    // and this one undershot at its start, is decided by the overhang instead of
                    // the distance.
                    if (Math.Abs(lineDistance - bestLineDistance) < 0.0001d && bestIndex == i - 1 && bestRatio > 1 && ratio < 0)
                    {
                        // at a corner: prefer the segment that the label overhangs less
                        double overhang = AreParallel(labelDirection, (end - start).Normalized) ? -ratio - fixedDistance : -ratio;
                        if (overhang < bestRatio)
                        {
                            bestLineDistance = lineDistance;
                            bestDistance = distance;
                            bestIndex = i;
                            bestRatio = ratio;
                        }
                    }
                    else
                    {
                        // Parallel segments are favoured by the fixed margin, but the stored best
                        // distance stays unadjusted.
                        double candidateDistance = AreParallel(labelDirection, (end - start).Normalized) ? lineDistance - fixedDistance : lineDistance;
                        if (candidateDistance < bestLineDistance)
                        {
                            bestLineDistance = lineDistance;
                            bestDistance = distance;
                            bestIndex = i;
                            bestRatio = ratio;
                        }
                    }
                }
                return new BestSegmentInfo() { EdgeIndex = bestIndex, Distance = bestDistance, Ratio = bestRatio, Segment = points[bestIndex + 1] - points[bestIndex] };
            }

            private static double ComputeSegmentRatio(PointD point, PointD start, PointD direction)
            {
                double dirX = direction.X;
                double dirY = direction.Y;
                if (dirX != 0 || dirY != 0)
                {
                    // choose the coordinate axis that gives us the higher precision
                    double dx = point.X - start.X;
                    double dy = point.Y - start.Y;
                    // Divides by the larger component to keep the ratio's precision when the
                    // segment is nearly axis aligned.
                    if (Math.Abs(dirY) > Math.Abs(dirX))
                    {
                        return dy / dirY;
                    }
                    if (Math.Abs(dirX) > 0)
                    {
                        return dx / dirX;
                    }
                    return (dx / dirX + dy / dirY) / 2.0;
                }
                return 0;
            }

            private static int ComputeSide(PointD start, PointD end, PointD point)
            {
                return Side(start.X, start.Y, end.X, end.Y, point.X, point.Y);
            }

            private static int Side(double x1, double y1, double x2, double y2, double px, double py)
            {
                x2 -= x1;
                y2 -= y1;
                px -= x1;
                py -= y1;
                // A negative cross product maps to 1 and a positive one to -1; collinear points
                // give 0.
                double crossProduct = px * y2 - py * x2;
                if (crossProduct < 0)
                {
                    return 1;
                }
                if (crossProduct > 0)
                {
                    return -1;
                }
                return 0;
            }

            private static bool AreParallel(PointD one, PointD other)
            {
                return one.IsNearlyEqual(other, 0.0001d) || one.IsNearlyEqual(-other, 0.0001d);
            }
        }

        /// <summary>
        /// Result of the search for the closest segment.
        /// </summary>
        private sealed class BestSegmentInfo
        {
            /// <summary>
            /// Gets and sets the segment index.
            /// </summary>
            public int EdgeIndex { get; set; }

            /// <summary>
            /// Gets and sets the distance.
            /// </summary>
            public double Distance { get; set; }

            /// <summary>
            /// Gets and sets the ratio.
            /// </summary>
            public double Ratio { get; set; }

            /// <summary>
            /// Gets and sets the segment itself.
            /// </summary>
            public PointD Segment { get; set; }
        }

        private sealed class NearestEdgeSegmentModel : EdgeSegmentLabelModel
        {
            /// <summary>
            /// -1 means the search is not restricted to one segment.
            /// </summary>
            private int index = -1;

            public NearestEdgeSegmentModel(double distance, double ratio, 
                bool autoRotation, EdgeSides side) : base(distance, 0, ratio, autoRotation, side)
            {
                Index = -1;
            }

            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            internal override void TranslateLocation(PointD start,
                    PointD[] points, int segmentIndex, PointD segment, PointD labelCenter, out double ratio,
                    out double minimumPositiveSegmentDistance)
            {
                if (Index < 0)
                {
                    base.TranslateLocation(start, points, segmentIndex, segment, labelCenter, out ratio, out minimumPositiveSegmentDistance);
                    return;
                }
                // Other segments are reported as infinitely far so only the chosen index can win.
                if (segmentIndex != Index)
                {
                    minimumPositiveSegmentDistance = double.PositiveInfinity;
                    ratio = 0;
                    return;
                }
                else
                {
                    base.TranslateLocation(start, points, segmentIndex, segment, labelCenter, out ratio, out minimumPositiveSegmentDistance);
                    return;
                }
            }

            internal override double UpdateMinimalSegmentDistance(PointD visualCenter, PointD start, PointD end, double newDeltaFromEdgePoint, double currentSegmentDistance)
            {
                if (Index < 0) {
                    return base.UpdateMinimalSegmentDistance(visualCenter, start, end, newDeltaFromEdgePoint, currentSegmentDistance);
                } else
                {
                    // No smartening. We just want to know exactly on what segment we are
                    return currentSegmentDistance;
                }
            }
        }

        private sealed class PlaceAlongEdgeParameter : ILabelModelParameter, ICloneable, IPropertyDeclarationSource
        {
            private readonly SmartEdgeLabelModel model;
            private readonly double distance;
            private readonly double segmentRatio;
            private readonly int segmentIndex;

            public PlaceAlongEdgeParameter(SmartEdgeLabelModel m, int aIndex, double d, double r)
            {
                distance = d;
                model = m;
                segmentRatio = r;
                segmentIndex = aIndex;
            }

            public double Distance
            {
                get { return distance; }
            }

            public ILabelModel Model
            {
                get { return model; }
            }

            public double Ratio
            {
                get { return segmentRatio; }
            }

            public int SegmentIndex
            {
                get { return segmentIndex; }
            }

            public object Clone()
            {
                // The fields are readonly, so a shallow copy is complete.
                return MemberwiseClone();
            }

            /// <inheritdoc/>
            public bool Supports(ILabel label)
            {
                return label.Owner is IEdge;
            }

            #region Object overrides

            /// <inheritdoc/>
            public override string ToString()
            {
                return "SmartEdgeModelParameter (No.:" + SegmentIndex + ", Dist:" + Distance + ", Ratio:" + segmentRatio + ")";
            }

            #endregion

            bool IPropertyDeclarationSource.IsDefinedFor(IContext context, object key)
            {
                return true;
            }

            MarkupExtension IPropertyDeclarationSource.GetDeclarationPattern(IContext context, object key)
            {
                // A negative index was stored target-relative; it is converted back, with its
                // ratio mirrored, so the markup holds the values the caller first passed to
                // CreateAtTargetParameter.
                if (SegmentIndex >= 0)
                {
                    return new SmartEdgeLabelModelParameterExtension(
                        SliderParameterLocation.FromSource, SegmentIndex, Distance, segmentRatio, model);
                }
                else
                {
                    return new SmartEdgeLabelModelParameterExtension(
                        SliderParameterLocation.FromTarget, -1 - SegmentIndex, Distance, 1 - this.segmentRatio, model);
                }
            }
        }
    }
}
