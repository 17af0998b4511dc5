namespace zaldaNia.jalsaTro.UI.Input {
    using System;

    using zaldaNia.Support.Annotations;

    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Model;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Support.Extensions;
    using INode = zaldaNia.jalsaTro.UI.Model.INode;


    /// <summary>
    /// Implementation of the <see cref="INodeLayoutHandler"/> interface that registers snap results
    /// for snap lines and grid snapping of a node.
    /// </summary>
    public class NodeSnapper : INodeLayoutHandler {
        /// <summary>Singleton instance.</summary>
        public static readonly INodeLayoutHandler Instance = new NodeSnapper();

        /// <summary>
        /// Registers additional snap results based on the given suggested layout.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The arguments to add snap results to.</param>
        /// <param name="suggestedLayout">The suggested layout.</param>
        /// <param name="node">The node being moved.</param>
        public virtual void HandleNodeLayout([NotNull] SnapController context,
            [NotNull] SnapSearchEventArgs args, RectD suggestedLayout, [NotNull] INode node) {
            // Snap-line results are registered before the grid result, so both kinds can compete
            // in the same search; either step is skipped on its own when its setting is off.
            if (context.SnapNodesToSnapLines)
                ProcessSnapLines(context, args, suggestedLayout, node);
            if (context.GridSnapping != GridStyles.None)
                SnapNodeCenter(context, args, suggestedLayout, node);
        }

        /// <summary>
        /// Registers additional snap results for snap lines based on the given suggested layout.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The arguments to add snap results to.</param>
        /// <param name="suggestedLayout">The suggested layout.</param>
        /// <param name="node">The node being moved.</param>
        protected virtual void ProcessSnapLines(SnapController context,
            SnapSearchEventArgs args, RectD suggestedLayout, [NotNull] INode node) {
            // Any sensible snap lines are suggested, they could even be outside of the SnapDistance 
            // radius, but at this point they could still not be the best options.
            var layout = suggestedLayout.Inflate(context.SnapDistance);
            // Candidate lines are queried with the layout grown by SnapDistance on every side, so
            // lines just outside the node's current bounds are still offered. For a 40 by 20 node
            // at 100,100 with SnapDistance 5, the query area is 95,95 to 145,125.
            foreach (var snapLine in context.GetFixedNodeSnapLines(Orientation2.Horizontal, Alignment.Horizontal, layout))
                SnapToLine(args, snapLine, suggestedLayout, node);
            foreach (var snapLine in context.GetFixedNodeSnapLines(Orientation2.Vertical, Alignment.Vertical, layout))
                SnapToLine(args, snapLine, suggestedLayout, node);
            // Fixed node lines and additional lines are handled the same way; each line is scored
            // on its own against the unchanged suggested layout.
            foreach (var lines in context.GetAdditionalSnapLines(Orientation2.Horizontal, Alignment.Horizontal, layout))
                SnapToLine(args, lines, suggestedLayout, node);
            foreach (var lines in context.GetAdditionalSnapLines(Orientation2.Vertical, Alignment.Vertical, layout))
                SnapToLine(args, lines, suggestedLayout, node);
        }


        /// <summary>
        /// Registers additional snap results for snap lines based on the given suggested layout.
        /// </summary>
        /// <param name="args">The arguments to add snap results to.</param>
        /// <param name="snapLine">The snap line.</param>
        /// <param name="suggestedLayout">The suggested layout.</param>
        /// <param name="node">The node being moved.</param>
        protected virtual void SnapToLine([NotNull] SnapSearchEventArgs args,
            [NotNull] SnapLine snapLine, RectD suggestedLayout, [NotNull] INode node) {
            // The distance from the args is used for scoring, not the context's SnapDistance used
            // for the query area, so a line may be fetched and still rejected here.
            var snapDistance = args.SnapDistance;

            var x = suggestedLayout.X;
            var y = suggestedLayout.Y;
            var maxX = suggestedLayout.MaxX;
            var maxY = suggestedLayout.MaxY;

            switch (snapLine.SnapType) {
                case Alignment.Top:
                    // A horizontal line only applies when its From..To span overlaps the node's
                    // horizontal extent; the bounds are strict, so touching at a single point does
                    // not count.
                    if (x < snapLine.To && maxX > snapLine.From) {
                        // The diff is signed and is the shift that moves the node's top onto the
                        // line. For a top at 100 and a line at 103, diff is 3 and distance is 3.
                        var diff = snapLine.Coordinates.Y - y;
                        var distance = Math.Abs(diff);
                        // The strict comparison means a line exactly SnapDistance away gives no
                        // result, so the weight below is always positive.
                        if (distance < snapDistance) {
                            // Closer lines score higher: with SnapDistance 5 and distance 3 the
                            // weight is 2, and the line's own weight scales it further, for
                            // example 2 times 0.9 gives 1.8.
                            var weight = snapDistance - distance;
                            // The marker point sits at the node's horizontal middle on the line,
                            // which gives the place where the guide is drawn.
                            args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD((x + maxX) / 2, snapLine.Coordinates.Y), node));
                        }
                    }
                    break;
                case Alignment.Bottom:
                    if (x < snapLine.To && maxX > snapLine.From) {
                        // Same as the top case, but the bottom edge, maxY, is measured against the
                        // line.
                        var diff = snapLine.Coordinates.Y - maxY;
                        var distance = Math.Abs(diff);
                        if (distance < snapDistance) {
                            var weight = snapDistance - distance;
                            args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD((x + maxX) / 2, snapLine.Coordinates.Y), node));
                        }
                    }
                    break;
                // Left and right lines are vertical, so their span is tested against the node's
                // vertical extent and the diff is measured along X.
                case Alignment.Left:
                    if (y < snapLine.To && maxY > snapLine.From) {
                        var diff = snapLine.Coordinates.X - x;
                        var distance = Math.Abs(diff);
                        if (distance < snapDistance) {
                            var weight = snapDistance - distance;
                            args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD(snapLine.Coordinates.X, (y + maxY) / 2), node));
                        }
                    }
                    break;
                case Alignment.Right:
                    if (y < snapLine.To && maxY > snapLine.From) {
                        var diff = snapLine.Coordinates.X - maxX;
                        var distance = Math.Abs(diff);
                        if (distance < snapDistance) {
                            var weight = snapDistance - distance;
                            args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD(snapLine.Coordinates.X, (y + maxY) / 2), node));
                        }
                    }
                    break;
                // Center lines can have either orientation, so the orientation picks which axis
                // the span is tested on and which center is measured.
                case Alignment.Center:
                    if (snapLine.Orientation == Orientation2.Vertical) {
                        if (y < snapLine.To && maxY > snapLine.From) {
                            // For x at 100 and maxX at 140 the center is 120; a vertical line at
                            // 118 then gives a diff of -2.
                            var center = (x + maxX) * 0.5;
                            var diff = snapLine.Coordinates.X - center;
                            var distance = Math.Abs(diff);
                            if (distance < snapDistance) {
                                var weight = snapDistance - distance;
                                args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD(snapLine.Coordinates.X, (y + maxY) / 2), node));
                            }
                        }
                    } else {
                        if (x < snapLine.To && maxX > snapLine.From) {
                            var center = (y + maxY) * 0.5;
                            var diff = snapLine.Coordinates.Y - center;
                            var distance = Math.Abs(diff);
                            if (distance < snapDistance) {
                                var weight = snapDistance - distance;
                                args.AddSnapResult(new SnapLineSnapResult(weight * snapLine.Weight, diff, snapLine.Tag, snapLine, new PointD((x + maxX) / 2, snapLine.Coordinates.Y), node));
                            }
                        }
                    }
                    break;
                // Alignments not handled above add no result.
                default:
                    return;
            }
        }

        /// <summary>
        /// Registers additional snap results for fixed grid points.
        /// </summary>
        /// <remarks>This implementation snaps the center of the suggested layout to the grid.</remarks>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="suggestedLayout">The suggested layout.</param>
        /// <param name="node">The node being moved.</param>
        protected virtual void SnapNodeCenter(SnapController context,
            SnapSearchEventArgs args, RectD suggestedLayout, INode node) {
            // Only the layout center is snapped to the grid, so the node's corners need not land
            // on grid points.
            SnapPointToGrid(context, args, suggestedLayout.Center, node);
        }

        /// <summary>
        /// Snap fixed grid points given in the suggested layout
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="pointInSuggestedLayout">Point determining the axis-aligned grid lines and points.</param>
        /// <param name="node">The node being moved.</param>
        protected virtual void SnapPointToGrid([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, PointD pointInSuggestedLayout, [NotNull] INode node) {
            // Both axes round to the nearest grid position.
            ApplyGridSnap(context, args, pointInSuggestedLayout, node, context.GridSnapping, SnapPolicy.ToNearest, SnapPolicy.ToNearest);
        }

        /// <summary>
        /// Snap the node with the given policies to the grid.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">The args.</param>
        /// <param name="pointInSuggestedLayout">Point determining the axis-aligned grid lines and points.</param>
        /// <param name="node">The node being moved.</param>
        /// <param name="gridSnapType">The grid snap type determining whether grid points and/or horizontal and vertical grid lines are used.</param>
        /// <param name="xSnapPolicy">the snap policy.</param>
        /// <param name="ySnapPolicy">the snap policy.</param>
        protected virtual void ApplyGridSnap([NotNull] SnapController context,
            [NotNull] SnapSearchEventArgs args,
            PointD pointInSuggestedLayout,
            [NotNull] INode node,
            GridStyles gridSnapType,
            SnapPolicy xSnapPolicy,
            SnapPolicy ySnapPolicy
        ) {
            // The grid snapper changes the point in place, so a mutable copy is made and the
            // suggested point is kept for working out the offset.
            var modifiable = new Point();
            modifiable.Set(pointInSuggestedLayout);

            // A provider set on the controller takes precedence over one found in the input
            // context; if neither exists, no grid result is added.
            var gridConstraintProvider = context.NodeGridConstraintProvider ?? args.Context.Get<IGridSnapper<INode>>();
            if (gridConstraintProvider != null && gridConstraintProvider.SnapToGrid(args.Context, node, modifiable, xSnapPolicy, ySnapPolicy)) {
                // Check if the node is close enough to the grid so that we add a fixed grid constraint.
                var snappedCenter = modifiable.ToPointD();
                // The offset is taken from the snapped point minus the original, so adding it to
                // NewLocation moves the node by the same amount. A center at 103,48 snapped to
                // 100,50 gives an offset of -3,2.
                var distanceToGrid = snappedCenter - pointInSuggestedLayout;
                // Each axis is checked on its own, so one axis can snap while the other stays
                // free.
                var snappedX = Math.Abs(distanceToGrid.X) < context.GridSnapDistance;
                var snappedY = Math.Abs(distanceToGrid.Y) < context.GridSnapDistance;
                var finalLocation = new PointD(
                    snappedX ? args.NewLocation.X + distanceToGrid.X : args.NewLocation.X,
                    snappedY
                        ? args.NewLocation.Y + distanceToGrid.Y
                        : args.NewLocation.Y
                );

                // Add a fixed grid point constraint.
                if (snappedX && snappedY && ((gridSnapType & GridStyles.GridPoints) == GridStyles.GridPoints || (gridSnapType & GridStyles.Lines) == GridStyles.Lines)) {
                    var gridSnapPoint = new GridSnapPoint<INode>(gridConstraintProvider, pointInSuggestedLayout + distanceToGrid);
                    // The fixed weight of 1000 does not depend on distance.
                    args.AddSnapResult(SnapResult.Create(finalLocation, 1000, node, gridSnapPoint, SnapTypes.SnappedXY));
                } else if (snappedX && (gridSnapType & GridStyles.VerticalLines) == GridStyles.VerticalLines) {
                    // Add the vertical grid line
                    double minY = Math.Floor((node.Layout.Y - gridConstraintProvider.GridOrigin.Y) / gridConstraintProvider.VerticalGridWidth) * gridConstraintProvider.VerticalGridWidth + gridConstraintProvider.GridOrigin.Y;
                    double maxY = Math.Ceiling((node.Layout.Y + node.Layout.Height - gridConstraintProvider.GridOrigin.Y) / gridConstraintProvider.VerticalGridWidth) * gridConstraintProvider.VerticalGridWidth + gridConstraintProvider.GridOrigin.Y;
                    // The line passes through the snapped X and the unsnapped Y, because only the
                    // X axis is locked.
                    SnapLine snapLine = new PointSnapLine((zaldaNia.Canvas.Geometry.IPoint)finalLocation, Orientation2.Vertical, Alignment.Center, SnapLine.GridLineFixedLineKey, new PointD(modifiable.X, pointInSuggestedLayout.Y), minY, maxY, this, 500);
                    args.AddSnapResult(new SnapLineSnapResult(1000, distanceToGrid.X, node, snapLine, finalLocation, node));
                } else if (snappedY && (gridSnapType & GridStyles.HorizontalLines) == GridStyles.HorizontalLines) {
                    // This mirrors the vertical case: the node's width is rounded outward to whole
                    // cells. With origin 0, width 10 and x from 5 to 26, the span is 0 to 30.
                    double minX = Math.Floor((node.Layout.X - gridConstraintProvider.GridOrigin.X) / gridConstraintProvider.HorizontalGridWidth) * gridConstraintProvider.HorizontalGridWidth + gridConstraintProvider.GridOrigin.X;
                    double maxX = Math.Ceiling((node.Layout.X + node.Layout.Width - gridConstraintProvider.GridOrigin.X) / gridConstraintProvider.HorizontalGridWidth) * gridConstraintProvider.HorizontalGridWidth + gridConstraintProvider.GridOrigin.X;

                    // Add the horizontal grid line
                    SnapLine snapLine = new PointSnapLine((zaldaNia.Canvas.Geometry.IPoint)finalLocation, Orientation2.Horizontal, Alignment.Center, SnapLine.GridLineFixedLineKey, new PointD(pointInSuggestedLayout.X, modifiable.Y), minX, maxX, this, 500);
                    // The diff passed here is the Y offset, matching the horizontal line.
                    args.AddSnapResult(new SnapLineSnapResult(1000, distanceToGrid.Y, node, snapLine, finalLocation, node));
                }
            }
        }
    }
}
