namespace zaldaNia.Graph.LabelModels
{
    using System;
    using zaldaNia.Geometry;

    public partial class EdgeSegmentLabelModel
    {
        ILabelModelParameter ILabelModelParameterFinder.FindBestParameter(ILabel label, ILabelModel labelModel, IOrientedRectangle labelLayout)
        {
            if (!(label.Owner is IEdge))
            {
                throw new ArgumentException("EdgeSegmentLabelModel.findBestParameter() can only handle edge labels.");
            }
            if (!(labelModel is EdgeSegmentLabelModel))
            {
                throw new ArgumentException("EdgeSegmentLabelModel.findBestParameter() can only handle EdgeSegmentLabelModel.");
            }

            EdgeSegmentLabelModel model = (EdgeSegmentLabelModel)labelModel;

            double bestRatio = 0;
            int bestIndex = 0;
            var bestEdgeSide = EdgeSides.OnEdge;

            if (FindBestParameter(label, labelLayout, (s, ratio, edgeSide, i, pointCount) =>
            {
                bestRatio = ratio;
                bestEdgeSide = edgeSide;
                // Segments past the middle, or a first-segment ratio past 1, are encoded as
                // negative indices counted from the target: with 5 points, segment 3 becomes -1.
                if (i > (pointCount - 2) / 2 || (i == 0 && ratio > 1))
                {
                    bestIndex = i + 1 - pointCount;
                }
                else
                {
                    bestIndex = i;
                }
            }, s => { }))
            {
                if (bestIndex >= 0)
                {
                    return model.CreateParameter(bestIndex, bestRatio, bestEdgeSide);
                }
                // Decodes the negative index, -1 back to target index 0, and mirrors the ratio to
                // the target end.
                return model.CreateParameterFromTarget(-bestIndex - 1, 1 - bestRatio, bestEdgeSide);
            }
            // A degenerate path yields the default parameter instead of a search result.
            return model.CreateDefaultParameter();
        }

        /// <summary>
        /// Creates a parameter that places a label at the segment with the specified <paramref name="index"/>
        /// of the edge. The index specifies the segment between the two sequential control points.
        /// In addition, the ratio of the label on the segment and the side
        /// of the edge at which the label is to be placed can be specified.
        /// </summary>
        /// <param name="index">the segment index, i.e., the segment between the given point and the following point.</param>
        /// <param name="offset">the ratio for the position of the label in the interval [0..1].</param>
        /// <param name="side">
        /// the position of the Label with respect to the segment, i.e., if the label is to be placed
        /// <see cref="EdgeSides.LeftOfEdge">left</see>,
        /// <see cref="EdgeSides.RightOfEdge">right</see>,
        /// <see cref="EdgeSides.OnEdge">on</see> or
        /// <see cref="EdgeSides.AboveEdge">above</see> or
        /// <see cref="EdgeSides.BelowEdge">below</see> the edge.
        /// </param>
        /// <returns>
        /// A parameter for this model that places the label at the specified
        /// segment with the given ratio.
        /// </returns>
        public ILabelModelParameter CreateParameter(int index, double offset = 0.5, EdgeSides side = EdgeSides.OnEdge)
        {
            // Only a single flag is accepted; combined sides are rejected.
            if (side != EdgeSides.OnEdge && side != EdgeSides.LeftOfEdge && side != EdgeSides.RightOfEdge && side != EdgeSides.AboveEdge && side != EdgeSides.BelowEdge)
            {
                throw new ArgumentException("Side of edge must be a single enum value", "sideOfEdge");
            }
            return new EdgeSegmentLabelModelParameter(this, index, offset, side, PlaceAlongEdge.AtSource);
        }


        /// <summary>
        /// Creates a parameter that places a label at the segment with the specified <paramref name="index"/>
        /// of the edge, counted from the target end. The index specifies the segment between two sequential control points.
        /// In addition, the ratio of the label on the segment, measured from the target end, and the side
        /// of the edge at which the label is to be placed can be specified.
        /// </summary>
        /// <param name="index">the segment index counted from the target end of the edge.</param>
        /// <param name="offset">the ratio for the position of the label in the interval [0..1].</param>
        /// <param name="side">
        /// the position of the Label with respect to the segment, i.e., if the label is to be placed
        /// <see cref="EdgeSides.LeftOfEdge">left</see>,
        /// <see cref="EdgeSides.RightOfEdge">right</see>,
        /// <see cref="EdgeSides.OnEdge">on</see> or
        /// <see cref="EdgeSides.AboveEdge">above</see> or
        /// <see cref="EdgeSides.BelowEdge">below</see> the edge.
        /// </param>
        /// <returns>
        /// A parameter for this model that places the label at the specified
        /// segment with the given ratio.
        /// </returns>
        public ILabelModelParameter CreateParameterFromTarget(int index, double offset = 0.5, EdgeSides side = EdgeSides.OnEdge)
        {
            if (side != EdgeSides.OnEdge && side != EdgeSides.LeftOfEdge && side != EdgeSides.RightOfEdge && side != EdgeSides.AboveEdge && side != EdgeSides.BelowEdge)
            {
                throw new ArgumentException("Side of edge must be a single enum value", "sideOfEdge");
            }
            // The given offset is measured from the target and stored mirrored, so 0.2 from the
            // target is kept as 0.8.
            return new EdgeSegmentLabelModelParameter(this, index, 1 - offset, side, PlaceAlongEdge.AtTarget);
        }


        /// <summary>
        /// Creates a parameter that places a label at the segment that lies in the middle of the edge path.
        /// In addition, the ratio of the label on that segment and the side
        /// of the edge at which the label is to be placed can be specified.
        /// </summary>
        /// <param name="offset">the ratio for the position of the label in the interval [0..1].</param>
        /// <param name="side">
        /// the position of the Label with respect to the segment, i.e., if the label is to be placed
        /// <see cref="EdgeSides.LeftOfEdge">left</see>,
        /// <see cref="EdgeSides.RightOfEdge">right</see>,
        /// <see cref="EdgeSides.OnEdge">on</see> or
        /// <see cref="EdgeSides.AboveEdge">above</see> or
        /// <see cref="EdgeSides.BelowEdge">below</see> the edge.
        /// </param>
        /// <returns>
        /// A parameter for this model that places the label at the middle
        /// segment with the given ratio.
        /// </returns>
        public ILabelModelParameter CreateParameterFromCenter(double offset = 0.5, EdgeSides side = EdgeSides.OnEdge)
        {
            if (side != EdgeSides.OnEdge && side != EdgeSides.LeftOfEdge && side != EdgeSides.RightOfEdge && side != EdgeSides.AboveEdge && side != EdgeSides.BelowEdge)
            {
                throw new ArgumentException("Side of edge must be a single enum value", "sideOfEdge");
            }
            // The index is ignored for AtCenter, since the middle segment is found again on every
            // layout.
            return new EdgeSegmentLabelModelParameter(this, 0, offset, side, PlaceAlongEdge.AtCenter);
        }
    }
}
