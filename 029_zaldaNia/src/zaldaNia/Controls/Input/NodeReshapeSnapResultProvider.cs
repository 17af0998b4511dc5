/*
 * Turns the pointer movement of a node resize gesture into candidate snap results.
 * CollectSnapResults maps the drag delta through AdjustHandles to the rectangle the node would
 * get. It then gathers, in this order, grid results (only when grid snapping is on), same-size
 * results against other widths and heights, and results for orthogonal snap lines, adding each to
 * the event args with a weight and a correcting delta. Target edges and sizes are turned back into
 * drag deltas by GetDeltaForX, GetDeltaForY or GetDeltaForSizeChange, which follow the policy's
 * coupling of width and height. The class keeps no fields, so the shared Instance carries no state
 * between gestures.
 */
namespace zaldaNia.Controls.Input
{
		using System;
		using System.Collections.Generic;
		using System.Windows;

		using zaldaNia.Controls.Input;
		using zaldaNia.Geometry;
		using zaldaNia.Graph;
		using zaldaNia.Utils;

		/// <summary>
		/// Collects snap results for a node that is being reshaped: grid snapping, snap lines and same size snapping.
		/// </summary>
		public class NodeReshapeSnapResultProvider : INodeReshapeSnapResultProvider
		{
		  /// <summary>
		  /// Shared default instance; it holds no per-gesture data because every method works only
		  /// on its parameters.
		  /// </summary>
		  public static readonly INodeReshapeSnapResultProvider Instance = new NodeReshapeSnapResultProvider();

		  public NodeReshapeSnapResultProvider()
		  {
		  }

		  /// <summary>
		  /// args.Delta is the drag offset of the gesture. The candidate rectangle is computed once
		  /// and handed to all three collectors, so they judge the same rectangle. Grid collection
		  /// is skipped entirely when GridSnapType is None.
		  /// </summary>
		  public virtual void CollectSnapResults(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext)
		  {
			PointD location = args.Delta;
			double x = location.X;
			double y = location.Y;
    
			RectD newBounds = AdjustHandles(x, y, reshapeContext);
			if (context.GridSnapType != GridSnapTypes.None)
			{
			  CollectGridSnapResults(context, args, node, reshapeContext, newBounds);
			}
			CollectSameSizeSnapResults(context, args, node, reshapeContext, newBounds);
			CollectSnapLineResults(context, args, node, reshapeContext, newBounds);
		  }

		  /// <summary>
		  /// Converts a drag delta into the rectangle the node would get. SizeChangeFactor scales
		  /// dx and dy into width and height changes, and TopLeftChangeFactor scales them into the
		  /// shift of the top-left corner. The policy then couples the two dimensions through
		  /// Ratio. The result is InitialBounds plus these changes, so it depends only on the delta
		  /// and the context, and callers can probe other deltas freely.
		  /// </summary>
		  private RectD AdjustHandles(double dx, double dy, ReshapeRectangleContext handle)
		  {
			double w = handle.SizeChangeFactor.Width;
			double newWidth = dx * w;
			double h = handle.SizeChangeFactor.Height;
			double newHeight = dy * h;
    
			double anchorXPercentage = handle.TopLeftChangeFactor.X;
			double newAnchorX = dx * anchorXPercentage;
			double anchorYPercentage = handle.TopLeftChangeFactor.Y;
			double newAnchorY = dy * anchorYPercentage;
    
			RectD oldBounds = handle.InitialBounds;
			double ratio = handle.Ratio;

			switch (handle.ReshapePolicy)
			{
				case ReshapePolicy.Horizontal:
				  {
					// Height follows width. With a zero height factor the top moves by -0.5 of the
					// height change, so the node grows equally up and down; otherwise the top
					// keeps its share of the height change from the factors. Example: ratio 2,
					// width factor 1, height factor 0 and dx 10 give width +10, height +5 and top
					// -2.5.
					newHeight = newWidth / ratio;
					newAnchorY = newHeight * (h == 0 ? -0.5 : anchorYPercentage / h);
					break;
				  }
    
				case ReshapePolicy.Vertical:
				  {
					// Mirror of the Horizontal case: width follows height, and with a zero width
					// factor the width change is centred on the node.
					newWidth = newHeight * ratio;
					newAnchorX = newWidth * (w == 0 ? -0.5 : anchorXPercentage / w);
					break;
				  }

				case ReshapePolicy.Minimum:
				  {
					// Keeps the smaller of two width changes, the one from dx and the one implied
					// by the height change, and derives the other dimension from it. The
					// comparison is signed, so for a shrinking drag the larger shrink wins.
					// Example: ratio 1, factors 1, dx 10, dy 4: widthForHeight 4 is below 10, so
					// width and height both grow by 4.
					double widthForHeight = newHeight * ratio;
					if (widthForHeight < newWidth)
					{
					  newWidth = widthForHeight;
					  newAnchorX = newWidth * (w == 0 ? -0.5 : anchorXPercentage / w);
					}
					else
					{
					  newHeight = newWidth / ratio;
					  newAnchorY = newHeight * (h == 0 ? -0.5 : anchorYPercentage / h);
					}
					break;
				  }

				case ReshapePolicy.Maximum:
				  {
					// Opposite choice to Minimum: the larger width change governs. With the same
					// numbers (ratio 1, dx 10, dy 4) both dimensions grow by 10.
					double widthForHeight = newHeight * ratio;
					if (widthForHeight > newWidth)
					{
					  newWidth = widthForHeight;
					  newAnchorX = newWidth * (w == 0 ? -0.5 : anchorXPercentage / w);
					}
					else
					{
					  newHeight = newWidth / ratio;
					  newAnchorY = newHeight * (h == 0 ? -0.5 : anchorYPercentage / h);
					}
					break;
				  }

				case ReshapePolicy.Projection:
				  {
					// The delta is projected onto the handle's diagonal, so the two changes keep
					// the ratio. The projected components are then scaled by the same factors as
					// in the free case.
					PointD projected = ProjectOnDiagonal(dx, dy, handle.ReshapeHandlePosition, ratio);
					newWidth = projected.X * w;
					newHeight = projected.Y * h;
					newAnchorX = projected.X * anchorXPercentage;
					newAnchorY = projected.Y * anchorYPercentage;
					break;
				  }

				// The independent width, height and anchor changes computed above stand unchanged.
				case ReshapePolicy.None:
				  break;
			}
			return new RectD(oldBounds.X + newAnchorX, oldBounds.Y + newAnchorY, oldBounds.Width + newWidth, oldBounds.Height + newHeight);
		  }

		  /// <summary>
		  /// Orthogonal projection of (dx, dy) onto the line through (ratio, 1) for north-west and
		  /// south-east handles, or through (ratio, -1) for north-east and south-west handles,
		  /// written as a 2x2 matrix. Example: ratio 1, north-west, delta (10, 0) gives (5, 5).
		  /// With ratio 2 and delta (5, 0), xFromX is 0.8 and yFromX is 0.4, giving (4, 2).
		  /// </summary>
		  private PointD ProjectOnDiagonal(double dx, double dy, HandlePositions position, double ratio)
		  {
			double xFromX = ratio * ratio / (ratio * ratio + 1);
			double yFromY = 1 / (ratio * ratio + 1);
			double yFromX = 0;
			double xFromY = 0;
			switch (position)
			{
			  case HandlePositions.NorthWest:
			  case HandlePositions.SouthEast:
				yFromX = xFromY = yFromY * ratio;
				break;
			  case HandlePositions.NorthEast:
			  case HandlePositions.SouthWest:
				yFromX = xFromY = -yFromY * ratio;
				break;
			  // Side handles keep only the component along their own axis, and the center handle
			  // maps every delta to zero.
			  case HandlePositions.North:
			  case HandlePositions.South:
				xFromY = 0;
				yFromX = 0;
				xFromX = 0;
				yFromY = 1;
				break;
			  case HandlePositions.West:
			  case HandlePositions.East:
				xFromX = 1;
				xFromY = 0;
				yFromX = 0;
				yFromY = 0;
				break;
			  case HandlePositions.Center:
				xFromY = 0;
				yFromX = 0;
				yFromY = 0;
				xFromX = 0;
				break;
			}
			return new PointD(dx * xFromX + dy * xFromY, dy * yFromY + dx * yFromX);
		  }

		  /// <summary>
		  /// Tests a candidate rectangle against the context's limits. Its size must lie between
		  /// MinimumSize and MaximumSize, it must contain MinimumEnclosedArea, and it must lie
		  /// inside MaximumBounds. The delta finders use it to drop corrections that would produce
		  /// a rectangle outside these limits.
		  /// </summary>
		  private bool IsWithinConstraints(RectD bounds, ReshapeRectangleContext reshapeContext)
		  {
			if (reshapeContext.MinimumSize.Width > bounds.Width || bounds.Width > reshapeContext.MaximumSize.Width)
			{
			  return false;
			}
			if (reshapeContext.MinimumSize.Height > bounds.Height || bounds.Height > reshapeContext.MaximumSize.Height)
			{
			  return false;
			}
			RectD enclosedArea = reshapeContext.MinimumEnclosedArea;
			// A negative width or height of the enclosed area switches off containment on that
			// axis.
			if (enclosedArea.Width >= 0 && (enclosedArea.X < bounds.X || bounds.MaxX < enclosedArea.MaxX))
			{
			  return false;
			}
			if (enclosedArea.Height >= 0 && (enclosedArea.Y < bounds.Y || bounds.MaxY < enclosedArea.MaxY))
			{
			  return false;
			}
			RectD maximumBounds = reshapeContext.MaximumBounds;
			// An infinite width or height of MaximumBounds switches off the check on that axis.
			if (maximumBounds.Width < double.PositiveInfinity && (maximumBounds.X > bounds.X || bounds.MaxX > maximumBounds.MaxX))
			{
			  return false;
			}
			if (maximumBounds.Height < double.PositiveInfinity && (maximumBounds.Y > bounds.Y || bounds.MaxY > maximumBounds.MaxY))
			{
			  return false;
			}
			return true;
		  }

		  /// <summary>
		  /// For each orthogonal snap line near the candidate, asks GetDeltaForX or GetDeltaForY
		  /// for the correction that puts the matching edge on the line. A result is added when
		  /// that correction is shorter than the snap distance. Lines of other SnapLine types are
		  /// skipped.
		  /// </summary>
		  protected virtual void CollectSnapLineResults(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext, RectD newBounds)
		  {
			double snapDistance = args.SnapDistance;
			foreach (SnapLine line in GetSnapLines(context, args, node, reshapeContext, newBounds))
			{
			  OrthogonalSnapLine snapLine = line as OrthogonalSnapLine;
			  if (snapLine == null)
			  {
				continue;
			  }
			  double from = snapLine.From;
			  double to = snapLine.To;
			  bool left = snapLine.SnapType == SnapLineSnapTypes.Left;
			  bool right = snapLine.SnapType == SnapLineSnapTypes.Right;
			  bool top = snapLine.SnapType == SnapLineSnapTypes.Top;
			  bool bottom = snapLine.SnapType == SnapLineSnapTypes.Bottom;
			  ReshapePolicy policy = reshapeContext.ReshapePolicy;

			  // A vertical line can only catch a left or right edge. The line's extent must
			  // overlap the candidate's vertical range, and that edge must move, or the Vertical
			  // policy must be active, where width follows height and both side edges shift. The
			  // snap point sits on the line at the candidate's vertical centre.
			  if (snapLine.Orientation == SnapLineOrientation.Vertical && (left || right))
			  {
				PointD snapPoint = new PointD(snapLine.Coordinates.X, newBounds.CenterY);
				if (from < newBounds.MaxY && to > newBounds.Y
					&& (policy == ReshapePolicy.Vertical
						|| left && reshapeContext.TopLeftChangeFactor.X != 0
						|| right && reshapeContext.BottomRightChangeFactor.X != 0))
				{
				  IPoint delta = GetDeltaForX(args, reshapeContext, newBounds, left, snapLine.Coordinates.X);
				  // A null delta means the edge cannot reach the line under this policy, or
				  // reaching it would break a constraint. The test compares squared lengths and is
				  // strict: with snap distance 10, a delta (6, 8) of squared length 100 is
				  // rejected.
				  if (delta != null && delta.ToPointD().SquaredVectorLength < snapDistance * snapDistance)
				  {
					SnapAxes axes = GetSnapAxes(policy, SnapAxes.X);
					AddSnapLineResult(context, args, node, snapLine, delta.ToPointD(), snapPoint, axes);
				  }
				}
			  }
			  else if (snapLine.Orientation == SnapLineOrientation.Horizontal && (top || bottom))
			  {
				PointD snapPoint = new PointD(newBounds.CenterX, snapLine.Coordinates.Y);
				// Mirror case for top and bottom edges. Under the Horizontal policy height follows
				// width, so both of these edges can move even with zero factors.
				if (from < newBounds.MaxX && to > newBounds.X
					&& (policy == ReshapePolicy.Horizontal
						|| top && reshapeContext.TopLeftChangeFactor.Y != 0
						|| bottom && reshapeContext.BottomRightChangeFactor.Y != 0))
				{
				  IPoint delta = GetDeltaForY(args, reshapeContext, newBounds, top, snapLine.Coordinates.Y);
				  if (delta != null && delta.ToPointD().SquaredVectorLength < snapDistance * snapDistance)
				  {
					SnapAxes axes = GetSnapAxes(policy, SnapAxes.Y);
					AddSnapLineResult(context, args, node, snapLine, delta.ToPointD(), snapPoint, axes);
				  }
				}
			  }
			}
		  }

		  /// <summary>
		  /// Under Horizontal, GetDeltaForX and GetDeltaForY return deltas with only an x part, and
		  /// under Vertical only a y part, so the result is confined to that axis whichever edge
		  /// was hit. Minimum, Maximum and Projection change both components, so both axes are
		  /// reported. For None the edge's own axis is kept.
		  /// </summary>
		  private static SnapAxes GetSnapAxes(ReshapePolicy policy, SnapAxes axes)
		  {
			SnapAxes result = axes;
			if (policy == ReshapePolicy.Horizontal)
			{
			  result = SnapAxes.X;
			}
			else if (policy == ReshapePolicy.Vertical)
			{
			  result = SnapAxes.Y;
			}
			else if (policy == ReshapePolicy.Minimum || policy == ReshapePolicy.Maximum || policy == ReshapePolicy.Projection)
			{
			  result = SnapAxes.Both;
			}
			return result;
		  }

		  /// <summary>
		  /// Chooses which snap line types to search for and in which area. Only edges with a
		  /// nonzero change factor are searched, plus the edges that follow from a coupled
		  /// dimension. The area covers the rectangles reachable by shifting the drag by up to the
		  /// snap distance in the directions the policy allows, so lines that a correction could
		  /// reach are found.
		  /// </summary>
		  protected virtual IEnumerable<SnapLine> GetSnapLines(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext, RectD newBounds)
		  {
			double topLeftX = reshapeContext.TopLeftChangeFactor.X;
			double topLeftY = reshapeContext.TopLeftChangeFactor.Y;
			double bottomRightX = reshapeContext.BottomRightChangeFactor.X;
			double bottomRightY = reshapeContext.BottomRightChangeFactor.Y;

			// Example: with top-left factor (0, 0) and bottom-right factor (1, 1), only Bottom
			// horizontal lines and Right vertical lines are searched.
			SnapLineSnapTypes horizontalTypes = (topLeftY != 0 ? SnapLineSnapTypes.Top : SnapLineSnapTypes.None)
				| (bottomRightY != 0 ? SnapLineSnapTypes.Bottom : SnapLineSnapTypes.None);
			SnapLineSnapTypes verticalTypes = (topLeftX != 0 ? SnapLineSnapTypes.Left : SnapLineSnapTypes.None)
				| (bottomRightX != 0 ? SnapLineSnapTypes.Right : SnapLineSnapTypes.None);
			// Under Horizontal the height follows the width, so top and bottom lines are searched
			// even when their own factors are zero; Vertical does the same for left and right.
			if (reshapeContext.ReshapePolicy == ReshapePolicy.Horizontal)
			{
			  horizontalTypes |= SnapLineSnapTypes.Top | SnapLineSnapTypes.Bottom;
			}
			else if (reshapeContext.ReshapePolicy == ReshapePolicy.Vertical)
			{
			  verticalTypes |= SnapLineSnapTypes.Left | SnapLineSnapTypes.Right;
			}

			double dx = args.Delta.X;
			double dy = args.Delta.Y;
			double snapDistance = args.SnapDistance;
			RectD searchBounds = newBounds;
			switch (reshapeContext.ReshapePolicy)
			{
			  case ReshapePolicy.Projection:
				{
				  double ratio = reshapeContext.Ratio;
				  double normalization = 1 / Math.Sqrt(ratio * ratio + 1);
				  // Offset of length snapDistance along the diagonal direction (ratio, 1), signed
				  // like the size factors. For ratio 1 and distance 10 both offsets are about
				  // 7.07. The rectangles at both ends are added with + into one search area.
				  double offsetX = snapDistance * ratio * normalization * Math.Sign(reshapeContext.SizeChangeFactor.Width);
				  double offsetY = snapDistance * normalization * Math.Sign(reshapeContext.SizeChangeFactor.Height);
				  RectD lower = AdjustHandles(dx - offsetX, dy - offsetY, reshapeContext);
				  RectD upper = AdjustHandles(dx + offsetX, dy + offsetY, reshapeContext);
				  searchBounds = lower + upper;
				  break;
				}
			  case ReshapePolicy.Horizontal:
				{
				  // Only dx matters under Horizontal, so the delta is varied along x alone, with
				  // dy 0.
				  RectD lower = AdjustHandles(dx - snapDistance, 0, reshapeContext);
				  RectD upper = AdjustHandles(dx + snapDistance, 0, reshapeContext);
				  searchBounds = lower + upper;
				  break;
				}
			  case ReshapePolicy.Vertical:
				{
				  RectD lower = AdjustHandles(0, dy - snapDistance, reshapeContext);
				  RectD upper = AdjustHandles(0, dy + snapDistance, reshapeContext);
				  searchBounds = lower + upper;
				  break;
				}
			  case ReshapePolicy.None:
				{
				  // Each side is pushed out by the snap distance times the absolute factor of its
				  // edge, so a fixed edge (factor 0) gets no margin. Example: snap distance 5,
				  // top-left factors (0, 0) and bottom-right factors (1, 1) widen only the right
				  // and bottom sides, by 5 each.
				  double minX = newBounds.X - Math.Abs(topLeftX) * snapDistance;
				  double minY = newBounds.Y - Math.Abs(topLeftY) * snapDistance;
				  double maxX = newBounds.MaxX + Math.Abs(bottomRightX) * snapDistance;
				  double maxY = newBounds.MaxY + Math.Abs(bottomRightY) * snapDistance;
				  searchBounds = new RectD(minX, minY, maxX - minX, maxY - minY);
				  break;
				}
			  case ReshapePolicy.Maximum:
			  case ReshapePolicy.Minimum:
				{
				  // Minimum and Maximum can switch between width-driven and height-driven sizing
				  // within the snap square, so all four corners of the square around the delta are
				  // evaluated and added together.
				  RectD bounds1 = AdjustHandles(dx - snapDistance, dy - snapDistance, reshapeContext);
				  RectD bounds2 = AdjustHandles(dx - snapDistance, dy + snapDistance, reshapeContext);
				  RectD bounds3 = AdjustHandles(dx + snapDistance, dy - snapDistance, reshapeContext);
				  RectD bounds4 = AdjustHandles(dx + snapDistance, dy + snapDistance, reshapeContext);
				  searchBounds = bounds1 + bounds2 + bounds3 + bounds4;
				  break;
				}
			}

			// Node snap lines and additional snap lines are fetched for both orientations with the
			// same type masks and search area, and joined into one sequence.
			IEnumerable<OrthogonalSnapLine> horizontalNodeLines = context.FindNodeSnapLines(SnapLineOrientation.Horizontal, horizontalTypes, searchBounds);
			var nodeLines = new CompositeEnumerable<SnapLine, OrthogonalSnapLine, OrthogonalSnapLine>(
				context.FindNodeSnapLines(SnapLineOrientation.Vertical, verticalTypes, searchBounds), horizontalNodeLines);
			IEnumerable<OrthogonalSnapLine> verticalAdditionalLines = context.FindAdditionalSnapLines(SnapLineOrientation.Vertical, verticalTypes, searchBounds);
			var additionalLines = new CompositeEnumerable<SnapLine, OrthogonalSnapLine, OrthogonalSnapLine>(
				context.FindAdditionalSnapLines(SnapLineOrientation.Horizontal, horizontalTypes, searchBounds), verticalAdditionalLines);
			return new CompositeEnumerable<SnapLine, SnapLine, SnapLine>(nodeLines, additionalLines);
		  }

		  /// <summary>
		  /// The weight drops as the larger delta component grows: snap distance 10 and delta (3,
		  /// -4) give weight 6. The result carries the line's own tag.
		  /// </summary>
		  protected virtual void AddSnapLineResult(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, OrthogonalSnapLine snapLine, PointD delta, PointD snapPoint, SnapAxes axes)
		  {
			double weight = args.SnapDistance - Math.Max(Math.Abs(delta.X), Math.Abs(delta.Y));
			args.AddSnapResult(new SnapLineSnapResult(weight, delta, snapLine.Tag, snapLine, snapPoint, node, axes));
		  }

		  /// <summary>
		  /// With a coupling policy both width and height are checked, because either can change.
		  /// With None, a dimension is checked only when its size factor is nonzero, since a
		  /// dimension that does not scale cannot reach another size.
		  /// </summary>
		  protected virtual void CollectSameSizeSnapResults(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext, RectD newBounds)
		  {
			if (reshapeContext.ReshapePolicy != ReshapePolicy.None)
			{
			  CollectSameSizeResults(context, args, node, reshapeContext, newBounds, true);
			  CollectSameSizeResults(context, args, node, reshapeContext, newBounds, false);
			}
			else
			{
			  if (reshapeContext.SizeChangeFactor.Width != 0)
			  {
				CollectSameSizeResults(context, args, node, reshapeContext, newBounds, true);
			  }
			  if (reshapeContext.SizeChangeFactor.Height != 0)
			  {
				CollectSameSizeResults(context, args, node, reshapeContext, newBounds, false);
			  }
			}
		  }

		  /// <summary>
		  /// Finds grid positions on both sides of each moving edge and turns each into a drag
		  /// delta. It then adds either one grid point result for a corner handle or grid line
		  /// results for single edges. The provider comes from the snap context or else from the
		  /// input context's lookup; without one, nothing is collected.
		  /// </summary>
		  protected virtual void CollectGridSnapResults(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext, RectD newBounds)
		  {
			IGridConstraintProvider<INode> provider = context.NodeGridConstraintProvider ?? args.Context.Lookup<IGridConstraintProvider<INode>>();
			if (provider == null)
			{
			  return;
			}
			double gridSnapDistance = args.GridSnapDistance;
			HandlePositions handlePosition = reshapeContext.ReshapeHandlePosition;
			ReshapePolicy policy = reshapeContext.ReshapePolicy;
			// An edge moves if its own factor is nonzero, or if the policy derives its dimension
			// from the other one: Horizontal moves top and bottom, Vertical moves left and right.
			bool topMoves = reshapeContext.TopLeftChangeFactor.Y != 0 || policy == ReshapePolicy.Horizontal;
			bool leftMoves = reshapeContext.TopLeftChangeFactor.X != 0 || policy == ReshapePolicy.Vertical;
			bool bottomMoves = reshapeContext.BottomRightChangeFactor.Y != 0 || policy == ReshapePolicy.Horizontal;
			bool rightMoves = reshapeContext.BottomRightChangeFactor.X != 0 || policy == ReshapePolicy.Vertical;

			// The provider snaps four copies of the candidate corners in place, towards greater
			// and towards smaller coordinates, so each edge gets one grid candidate on each side.
			// Each call snaps both axes; the x part serves the vertical edges and the y part the
			// horizontal ones.
			MutablePoint topLeftToGreater = newBounds.TopLeft.ToMutablePoint();
			MutablePoint topLeftToSmaller = newBounds.TopLeft.ToMutablePoint();
			MutablePoint bottomRightToGreater = newBounds.BottomRight.ToMutablePoint();
			MutablePoint bottomRightToSmaller = newBounds.BottomRight.ToMutablePoint();
			provider.SnapToGrid(args.Context, node, topLeftToGreater, SnapPolicy.ToGreater, SnapPolicy.ToGreater);
			provider.SnapToGrid(args.Context, node, topLeftToSmaller, SnapPolicy.ToSmaller, SnapPolicy.ToSmaller);
			provider.SnapToGrid(args.Context, node, bottomRightToGreater, SnapPolicy.ToGreater, SnapPolicy.ToGreater);
			provider.SnapToGrid(args.Context, node, bottomRightToSmaller, SnapPolicy.ToSmaller, SnapPolicy.ToSmaller);

			// Each grid candidate becomes a drag delta. It is null when the edge does not move,
			// cannot reach the candidate under the policy, or would break the size and area
			// limits.
			IPoint leftToGreater = leftMoves ? GetDeltaForX(args, reshapeContext, newBounds, true, topLeftToGreater.X) : null;
			IPoint leftToSmaller = leftMoves ? GetDeltaForX(args, reshapeContext, newBounds, true, topLeftToSmaller.X) : null;
			IPoint rightToGreater = rightMoves ? GetDeltaForX(args, reshapeContext, newBounds, false, bottomRightToGreater.X) : null;
			IPoint rightToSmaller = rightMoves ? GetDeltaForX(args, reshapeContext, newBounds, false, bottomRightToSmaller.X) : null;
			IPoint topToGreater = topMoves ? GetDeltaForY(args, reshapeContext, newBounds, true, topLeftToGreater.Y) : null;
			IPoint topToSmaller = topMoves ? GetDeltaForY(args, reshapeContext, newBounds, true, topLeftToSmaller.Y) : null;
			IPoint bottomToGreater = bottomMoves ? GetDeltaForY(args, reshapeContext, newBounds, false, bottomRightToGreater.Y) : null;
			IPoint bottomToSmaller = bottomMoves ? GetDeltaForY(args, reshapeContext, newBounds, false, bottomRightToSmaller.Y) : null;

			// Grid point snapping applies only to a corner handle whose two adjacent edges both
			// move. When a point is found, it alone is reported and the method returns, so no grid
			// line results are added.
			if ((context.GridSnapType & GridSnapTypes.GridPoints) == GridSnapTypes.GridPoints)
			{
			  IPoint pointDelta = null;
			  if (handlePosition == HandlePositions.NorthWest && leftMoves && topMoves)
			  {
				pointDelta = GetGridPointDelta(reshapeContext, leftToGreater, topToGreater, leftToSmaller, topToSmaller, gridSnapDistance);
			  }
			  else if (handlePosition == HandlePositions.NorthEast && rightMoves && topMoves)
			  {
				pointDelta = GetGridPointDelta(reshapeContext, rightToGreater, topToGreater, rightToSmaller, topToSmaller, gridSnapDistance);
			  }
			  else if (handlePosition == HandlePositions.SouthWest && leftMoves && bottomMoves)
			  {
				pointDelta = GetGridPointDelta(reshapeContext, leftToGreater, bottomToGreater, leftToSmaller, bottomToSmaller, gridSnapDistance);
			  }
			  else if (handlePosition == HandlePositions.SouthEast && rightMoves && bottomMoves)
			  {
				pointDelta = GetGridPointDelta(reshapeContext, rightToGreater, bottomToGreater, rightToSmaller, bottomToSmaller, gridSnapDistance);
			  }
			  if (pointDelta != null)
			  {
				// The delta is added to the current drag to find where the dragged corner lands,
				// and that corner is the grid point drawn. The reported location is the event's
				// new location shifted by the same delta.
				RectD snappedBounds = AdjustHandles(args.Delta.X + pointDelta.X, args.Delta.Y + pointDelta.Y, reshapeContext);
				PointD gridPoint = handlePosition == HandlePositions.NorthWest ? snappedBounds.TopLeft
					: handlePosition == HandlePositions.NorthEast ? snappedBounds.TopRight
					: handlePosition == HandlePositions.SouthWest ? snappedBounds.BottomLeft
					: snappedBounds.BottomRight;
				AddGridPointSnapResult(context, args, node, provider, gridPoint, args.NewLocation + pointDelta.ToPointD());
				return;
			  }
			}

			// Adds one grid line result for an edge candidate when both delta components are below
			// the grid snap distance; the negated comparisons also reject NaN. The line lies on
			// the snapped edge and spans the grid coordinates along that edge, as found by
			// SnapCoordinate. Its snap point is the edge's middle.
			void TryAddGridLine(IPoint delta, SnapLineSnapTypes snapType, SnapAxes axes)
			{
			  if (delta == null || !(Math.Abs(delta.X) < gridSnapDistance) || !(Math.Abs(delta.Y) < gridSnapDistance))
			  {
				return;
			  }
			  RectD snappedBounds = AdjustHandles(args.Delta.X + delta.X, args.Delta.Y + delta.Y, reshapeContext);
			  double from;
			  double to;
			  PointD snapPoint;
			  if (snapType == SnapLineSnapTypes.Left || snapType == SnapLineSnapTypes.Right)
			  {
				double x = snapType == SnapLineSnapTypes.Left ? snappedBounds.X : snappedBounds.MaxX;
				from = SnapCoordinate(args, node, provider, x, snappedBounds.Y, true, true);
				to = SnapCoordinate(args, node, provider, x, snappedBounds.MaxY, false, true);
				snapPoint = new PointD(x, snappedBounds.Center.Y);
			  }
			  else
			  {
				double y = snapType == SnapLineSnapTypes.Top ? snappedBounds.Y : snappedBounds.MaxY;
				from = SnapCoordinate(args, node, provider, snappedBounds.X, y, true, false);
				to = SnapCoordinate(args, node, provider, snappedBounds.MaxX, y, false, false);
				snapPoint = new PointD(snappedBounds.Center.X, y);
			  }
			  AddGridLineSnapResult(context, args, node, snapType, snapPoint, delta.ToPointD(), args.NewLocation + delta.ToPointD(), from, to, snapPoint, axes);
			}

			// Vertical grid lines catch left and right edges, and horizontal ones catch top and
			// bottom edges. The axes come from GetSnapAxes, so a coupled policy reports the axis
			// that the correcting delta actually changes.
			if ((context.GridSnapType & GridSnapTypes.VerticalLines) == GridSnapTypes.VerticalLines)
			{
			  SnapAxes axes = GetSnapAxes(reshapeContext.ReshapePolicy, SnapAxes.X);
			  TryAddGridLine(leftToGreater, SnapLineSnapTypes.Left, axes);
			  TryAddGridLine(leftToSmaller, SnapLineSnapTypes.Left, axes);
			  TryAddGridLine(rightToGreater, SnapLineSnapTypes.Right, axes);
			  TryAddGridLine(rightToSmaller, SnapLineSnapTypes.Right, axes);
			}
			if ((context.GridSnapType & GridSnapTypes.HorizontalLines) == GridSnapTypes.HorizontalLines)
			{
			  SnapAxes axes = GetSnapAxes(reshapeContext.ReshapePolicy, SnapAxes.Y);
			  TryAddGridLine(topToGreater, SnapLineSnapTypes.Top, axes);
			  TryAddGridLine(topToSmaller, SnapLineSnapTypes.Top, axes);
			  TryAddGridLine(bottomToGreater, SnapLineSnapTypes.Bottom, axes);
			  TryAddGridLine(bottomToSmaller, SnapLineSnapTypes.Bottom, axes);
			}
		  }

		  /// <summary>
		  /// Finds the change of the drag delta that puts the left or right edge of bounds onto x,
		  /// or null when none exists. With None or Horizontal the edge moves by factor per unit of
		  /// dx, so dx = distance / factor: a right edge factor of 1 and a distance of 4 give dx 4.
		  /// A zero distance returns the origin before any constraint check.
		  /// </summary>
		  private IPoint GetDeltaForX(CollectSnapResultsEventArgs args, ReshapeRectangleContext reshapeContext, RectD bounds, bool left, double x)
		  {
			double distance = left ? x - bounds.X : x - bounds.MaxX;
			if (distance == 0)
			{
			  return PointD.Origin;
			}
			double factor = left ? reshapeContext.TopLeftChangeFactor.X : reshapeContext.BottomRightChangeFactor.X;
			SizeD sizeFactor = reshapeContext.SizeChangeFactor;
			ReshapePolicy policy = reshapeContext.ReshapePolicy;
			double dx;
			double dy;
			if (policy == ReshapePolicy.None || policy == ReshapePolicy.Horizontal)
			{
			  if (factor == 0)
			  {
				return null;
			  }
			  dx = distance / factor;
			  dy = 0;
			}
			else if (policy == ReshapePolicy.Vertical)
			{
			  if (sizeFactor.Height == 0)
			  {
				return null;
			  }
			  // Under Vertical the width follows the height, so the x distance becomes a width
			  // change and then a dy. With a zero width factor, AdjustHandles centres the width
			  // change, so an edge moves by half of it. Example: ratio 2, height factor 1 and a
			  // left edge distance of -3 give width 6 and dy 3.
			  double width;
			  if (sizeFactor.Width == 0)
			  {
				width = distance / (left ? -0.5 : 0.5);
			  }
			  else
			  {
				if (factor == 0)
				{
				  return null;
				}
				width = distance / factor * sizeFactor.Width;
			  }
			  dx = 0;
			  dy = width / reshapeContext.Ratio / sizeFactor.Height;
			}
			else
			{
			  if (factor == 0)
			  {
				return null;
			  }
			  // For Minimum, Maximum and Projection, when the width does not scale with the drag,
			  // the edge is moved through its own factor. Otherwise the needed width change goes
			  // through GetDeltaForSizeChange, so the coupled height is taken into account.
			  if (sizeFactor.Width == 0)
			  {
				dx = distance / factor;
				dy = 0;
			  }
			  else
			  {
				IPoint delta = GetDeltaForSizeChange(args, reshapeContext, distance / factor * sizeFactor.Width, true);
				if (delta == null)
				{
				  return null;
				}
				dx = delta.X;
				dy = delta.Y;
			  }
			}
			// The correction is replayed through AdjustHandles on top of the current drag and
			// dropped if the resulting rectangle breaks a size or area limit.
			RectD snappedBounds = AdjustHandles(args.Delta.X + dx, args.Delta.Y + dy, reshapeContext);
			if (!IsWithinConstraints(snappedBounds, reshapeContext))
			{
			  return null;
			}
			return new PointD(dx, dy);
		  }

		  /// <summary>
		  /// Counterpart of GetDeltaForX for the top or bottom edge and a target y, with the axes
		  /// and the roles of Horizontal and Vertical swapped. Under Horizontal the needed height
		  /// change is turned into a dx through the ratio and the width factor.
		  /// </summary>
		  private IPoint GetDeltaForY(CollectSnapResultsEventArgs args, ReshapeRectangleContext reshapeContext, RectD bounds, bool top, double y)
		  {
			double distance = top ? y - bounds.Y : y - bounds.MaxY;
			if (distance == 0)
			{
			  return PointD.Origin;
			}
			double factor = top ? reshapeContext.TopLeftChangeFactor.Y : reshapeContext.BottomRightChangeFactor.Y;
			SizeD sizeFactor = reshapeContext.SizeChangeFactor;
			ReshapePolicy policy = reshapeContext.ReshapePolicy;
			double dx;
			double dy;
			if (policy == ReshapePolicy.None || policy == ReshapePolicy.Vertical)
			{
			  if (factor == 0)
			  {
				return null;
			  }
			  dx = 0;
			  dy = distance / factor;
			}
			else if (policy == ReshapePolicy.Horizontal)
			{
			  if (sizeFactor.Width == 0)
			  {
				return null;
			  }
			  double height;
			  if (sizeFactor.Height == 0)
			  {
				// A zero height factor means AdjustHandles centres the height change, so the edge
				// moves by half of it, and the height change is twice the distance.
				height = distance / (top ? -0.5 : 0.5);
			  }
			  else
			  {
				if (factor == 0)
				{
				  return null;
				}
				height = distance / factor * sizeFactor.Height;
			  }
			  dx = height * reshapeContext.Ratio / sizeFactor.Width;
			  dy = 0;
			}
			else
			{
			  if (factor == 0)
			  {
				return null;
			  }
			  if (sizeFactor.Height == 0)
			  {
				dx = 0;
				dy = distance / factor;
			  }
			  else
			  {
				IPoint delta = GetDeltaForSizeChange(args, reshapeContext, distance / factor * sizeFactor.Height, false);
				if (delta == null)
				{
				  return null;
				}
				dx = delta.X;
				dy = delta.Y;
			  }
			}
			RectD snappedBounds = AdjustHandles(args.Delta.X + dx, args.Delta.Y + dy, reshapeContext);
			if (!IsWithinConstraints(snappedBounds, reshapeContext))
			{
			  return null;
			}
			return new PointD(dx, dy);
		  }

		  /// <summary>
		  /// Picks the correction that puts the dragged corner on a grid point. With None the axes
		  /// are independent, so any x candidate combines with any y candidate, and the shortest of
		  /// up to four pairs wins. Example: x candidates 2 and -8 with y candidates 3 and -1 give
		  /// (2, -1).
		  /// </summary>
		  private IPoint GetGridPointDelta(ReshapeRectangleContext reshapeContext, IPoint xToGreater, IPoint yToGreater, IPoint xToSmaller, IPoint yToSmaller, double gridSnapDistance)
		  {
			IPoint result = null;
			if (reshapeContext.ReshapePolicy == ReshapePolicy.None)
			{
			  if (xToGreater != null && yToGreater != null)
			  {
				result = GetShorter(xToGreater.X, yToGreater.Y, result);
			  }
			  if (xToSmaller != null && yToGreater != null)
			  {
				result = GetShorter(xToSmaller.X, yToGreater.Y, result);
			  }
			  if (xToGreater != null && yToSmaller != null)
			  {
				result = GetShorter(xToGreater.X, yToSmaller.Y, result);
			  }
			  if (xToSmaller != null && yToSmaller != null)
			  {
				result = GetShorter(xToSmaller.X, yToSmaller.Y, result);
			  }
			}
			else if (reshapeContext.SizeChangeFactor.Width * reshapeContext.SizeChangeFactor.Height > 0)
			{
			  // Under a coupling policy one drag delta changes both coordinates, so an x candidate
			  // and a y candidate describe a grid point only when they are exactly the same delta.
			  // When both size factors have the same sign, greater pairs with greater and smaller
			  // with smaller.
			  if (xToGreater != null && yToGreater != null && xToGreater.X == yToGreater.X && xToGreater.Y == yToGreater.Y)
			  {
				result = xToGreater;
			  }
			  if (xToSmaller != null && yToSmaller != null && xToSmaller.X == yToSmaller.X && xToSmaller.Y == yToSmaller.Y)
			  {
				result = GetShorter(xToSmaller.X, xToSmaller.Y, result);
			  }
			}
			else
			{
			  // With size factors of opposite signs, or with one of them zero, the x candidate
			  // towards greater pairs with the y candidate towards smaller, and the other way
			  // round.
			  if (xToGreater != null && yToSmaller != null && xToGreater.X == yToSmaller.X && xToGreater.Y == yToSmaller.Y)
			  {
				result = xToGreater;
			  }
			  if (xToSmaller != null && yToGreater != null && xToSmaller.X == yToGreater.X && xToSmaller.Y == yToGreater.Y)
			  {
				result = GetShorter(xToSmaller.X, xToSmaller.Y, result);
			  }
			}
			// The chosen point is dropped when it lies beyond the grid snap distance. This test is
			// not strict, so a point at exactly that distance is kept.
			if (result == null || result.ToPointD().SquaredVectorLength > gridSnapDistance * gridSnapDistance)
			{
			  return null;
			}
			return result;
		  }

		  /// <summary>
		  /// Keeps current unless the candidate is strictly shorter, so the earlier pair wins a
		  /// tie; a null current is always replaced.
		  /// </summary>
		  private IPoint GetShorter(double x, double y, IPoint current)
		  {
			PointD candidate = new PointD(x, y);
			if (current != null && current.ToPointD().SquaredVectorLength <= candidate.SquaredVectorLength)
			{
			  return current;
			}
			return candidate;
		  }

		  /// <summary>
		  /// Snaps one end of an edge to the grid along the edge's direction only, leaving the
		  /// other axis untouched. The point is first moved 0.01 outside the edge and then snapped
		  /// inwards: towards greater for the lower end, towards smaller for the upper end. A grid
		  /// coordinate lying exactly on the end is therefore kept. Example with spacing 10: an
		  /// edge from 23 to 57 yields 30 and 50, and an edge starting at 20 keeps 20.
		  /// </summary>
		  private double SnapCoordinate(CollectSnapResultsEventArgs args, INode node, IGridConstraintProvider<INode> provider, double x, double y, bool lower, bool vertical)
		  {
			double offset = lower ? -0.01 : 0.01;
			MutablePoint point = vertical ? new MutablePoint(x, y + offset) : new MutablePoint(x + offset, y);
			if (vertical)
			{
			  provider.SnapToGrid(args.Context, node, point, SnapPolicy.NoSnapping, lower ? SnapPolicy.ToGreater : SnapPolicy.ToSmaller);
			}
			else
			{
			  provider.SnapToGrid(args.Context, node, point, lower ? SnapPolicy.ToGreater : SnapPolicy.ToSmaller, SnapPolicy.NoSnapping);
			}
			return vertical ? point.Y : point.X;
		  }

		  /// <summary>
		  /// Builds a fixed snap line for the grid edge and reports it with weight 1000 minus the
		  /// Manhattan length of the delta, so a delta of (2, -3) gives 995. The orientation is
		  /// Horizontal when snapType has any bit of SnapLineSnapTypes.Horizontal set. The line
		  /// object serves as both tag and line of the result.
		  /// </summary>
		  protected virtual void AddGridLineSnapResult(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, SnapLineSnapTypes snapType, IPoint snapLineLocation, PointD delta, PointD location, double from, double to, PointD snapPoint, SnapAxes axes)
		  {
			bool horizontal = (snapType & SnapLineSnapTypes.Horizontal) != 0;
			SnapLineOrientation orientation = horizontal ? SnapLineOrientation.Horizontal : SnapLineOrientation.Vertical;
			FixedOrthogonalSnapLine snapLine = new FixedOrthogonalSnapLine(snapLineLocation, orientation, snapType, SnapLine.SnapLineFixedLineKey, snapPoint, from, to, this, 500);
			double weight = 1000 - (Math.Abs(delta.X) + Math.Abs(delta.Y));
			args.AddSnapResult(new SnapLineSnapResult(weight, delta, snapLine, snapLine, location, node, axes));
		  }

		  /// <summary>
		  /// Reports the grid point with a fixed weight of 1000 on both axes. The visual is drawn
		  /// at gridPoint, while location is where the node ends up.
		  /// </summary>
		  protected virtual void AddGridPointSnapResult(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, IGridConstraintProvider<INode> provider, PointD gridPoint, PointD location)
		  {
			GridSnapVisual<INode> visual = new GridSnapVisual<INode>(provider, gridPoint);
			args.AddSnapResult(SnapResults.CreatePointSnapResult(location, 1000, visual, visual, SnapAxes.Both));
		  }

		  /// <summary>
		  /// Looks for other rectangles whose width or height the node could take within snap
		  /// distance. It finds the sizes reachable by moving the drag back by lowerOffset and
		  /// forward by upperOffset, clamps that range to MinimumSize and MaximumSize, and queries
		  /// the snap context. It then snaps to the first entry's size through
		  /// GetDeltaForSizeChange. Nothing is collected when neither dimension scales with the
		  /// drag.
		  /// </summary>
		  private void CollectSameSizeResults(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, ReshapeRectangleContext reshapeContext, RectD bounds, bool horizontal)
		  {
			double size = horizontal ? bounds.Width : bounds.Height;
			double ratio = reshapeContext.Ratio;
			double normalization = 1 / Math.Sqrt(ratio * ratio + 1);
			int signX = Math.Sign(reshapeContext.SizeChangeFactor.Width);
			int signY = Math.Sign(reshapeContext.SizeChangeFactor.Height);
			if (signX == 0 && signY == 0)
			{
			  return;
			}

			double snapDistance = args.SnapDistance;
			PointD delta = args.Delta;
			PointD lowerOffset = PointD.Origin;
			PointD upperOffset = PointD.Origin;
			switch (reshapeContext.ReshapePolicy)
			{
			  case ReshapePolicy.Projection:
				// The same diagonal offset of length snapDistance as in GetSnapLines, applied in
				// both directions.
				upperOffset = new PointD(snapDistance * ratio * normalization * signX, snapDistance * normalization * signY);
				lowerOffset = upperOffset;
				break;
			  case ReshapePolicy.Minimum:
				if (signX == 0)
				{
				  upperOffset = new PointD(0, snapDistance);
				  lowerOffset = upperOffset;
				}
				else if (signY == 0)
				{
				  upperOffset = new PointD(snapDistance, 0);
				  lowerOffset = upperOffset;
				}
				else
				{
				  // With both factors nonzero, the smaller of the width change and the
				  // height-implied width change governs, and the lower offset steps back along the
				  // governing axis. remaining is how far that axis can move before the other term
				  // takes over. When remaining lies within the snap distance, the upper end
				  // instead goes to the intersection that GetDiagonalDelta finds on the snap
				  // circle.
				  double width = delta.X * reshapeContext.SizeChangeFactor.Width;
				  double height = delta.Y * reshapeContext.SizeChangeFactor.Height * ratio;
				  double remaining;
				  if (width <= height)
				  {
					lowerOffset = new PointD(snapDistance * signX, 0);
					remaining = (height - width) / reshapeContext.SizeChangeFactor.Width;
				  }
				  else
				  {
					lowerOffset = new PointD(0, snapDistance * signY);
					remaining = (width - height) / reshapeContext.SizeChangeFactor.Height;
				  }
				  if (Math.Abs(remaining) > snapDistance)
				  {
					upperOffset = lowerOffset;
				  }
				  else
				  {
					IPoint diagonal = GetDiagonalDelta(reshapeContext, delta, snapDistance, false);
					upperOffset = diagonal != null ? new PointD(diagonal.X - delta.X, diagonal.Y - delta.Y) : lowerOffset;
				  }
				}
				break;
			  case ReshapePolicy.None:
				// Under None only the examined dimension changes, so the offset runs along that
				// axis alone.
				upperOffset = horizontal ? new PointD(snapDistance, 0) : new PointD(0, snapDistance);
				lowerOffset = upperOffset;
				break;
			  // Mirror of Minimum: the larger term governs, the upper offset steps along the
			  // governing axis, and the lower end may switch to the diagonal intersection.
			  case ReshapePolicy.Maximum:
				if (signX == 0)
				{
				  upperOffset = new PointD(0, snapDistance);
				  lowerOffset = upperOffset;
				}
				else if (signY == 0)
				{
				  upperOffset = new PointD(snapDistance, 0);
				  lowerOffset = upperOffset;
				}
				else
				{
				  double width = delta.X * reshapeContext.SizeChangeFactor.Width;
				  double height = delta.Y * reshapeContext.SizeChangeFactor.Height * ratio;
				  double remaining;
				  if (width >= height)
				  {
					upperOffset = new PointD(snapDistance * signX, 0);
					remaining = -(width - height) / reshapeContext.SizeChangeFactor.Width;
				  }
				  else
				  {
					upperOffset = new PointD(0, snapDistance * signY);
					remaining = -(height - width) / reshapeContext.SizeChangeFactor.Height;
				  }
				  if (Math.Abs(remaining) >= snapDistance)
				  {
					lowerOffset = upperOffset;
				  }
				  else
				  {
					IPoint diagonal = GetDiagonalDelta(reshapeContext, delta, snapDistance, true);
					lowerOffset = diagonal != null ? new PointD(diagonal.X - delta.X, diagonal.Y - delta.Y) : upperOffset;
				  }
				}
				break;
			  case ReshapePolicy.Vertical:
				upperOffset = new PointD(0, snapDistance);
				lowerOffset = upperOffset;
				break;
			  case ReshapePolicy.Horizontal:
				upperOffset = new PointD(snapDistance, 0);
				lowerOffset = upperOffset;
				break;
			}

			// The bounds at both ends give the smallest and largest reachable size. Example:
			// widths 80 and 100 with a minimum width of 90 give the range 90 to 100.
			RectD lowerBounds = AdjustHandles(delta.X - lowerOffset.X, delta.Y - lowerOffset.Y, reshapeContext);
			RectD upperBounds = AdjustHandles(delta.X + upperOffset.X, delta.Y + upperOffset.Y, reshapeContext);
			double minimum = horizontal ? reshapeContext.MinimumSize.Width : reshapeContext.MinimumSize.Height;
			double maximum = horizontal ? reshapeContext.MaximumSize.Width : reshapeContext.MaximumSize.Height;

			IListEnumerable<RectD> sameSizeEntries;
			if (horizontal)
			{
			  double lowerSize = Math.Max(minimum, Math.Min(lowerBounds.Width, upperBounds.Width));
			  double upperSize = Math.Min(maximum, Math.Max(lowerBounds.Width, upperBounds.Width));
			  sameSizeEntries = context.FindSameWidthEntries(size, upperSize, lowerSize);
			}
			else
			{
			  double lowerSize = Math.Max(minimum, Math.Min(lowerBounds.Height, upperBounds.Height));
			  double upperSize = Math.Min(maximum, Math.Max(lowerBounds.Height, upperBounds.Height));
			  sameSizeEntries = context.FindSameHeightEntries(size, upperSize, lowerSize);
			}
			// Only the first entry is used. Its size must still lie within the allowed limits, and
			// the negated checks also reject NaN.
			if (sameSizeEntries.Count <= 0)
			{
			  return;
			}
			double snapSize = horizontal ? sameSizeEntries[0].Width : sameSizeEntries[0].Height;
			if (!(snapSize >= minimum) || !(snapSize <= maximum))
			{
			  return;
			}
			// snapSize - size is the width or height change needed; the result is skipped when no
			// drag can produce it.
			IPoint sizeDelta = GetDeltaForSizeChange(args, reshapeContext, snapSize - size, horizontal);
			if (sizeDelta == null)
			{
			  return;
			}
			SnapLineOrientation orientation = horizontal ? SnapLineOrientation.Horizontal : SnapLineOrientation.Vertical;
			AddSameSizeSnapResult(context, args, node, orientation, sameSizeEntries, snapSize, sizeDelta.ToPointD());
		  }

		  /// <summary>
		  /// Intersects the line x = slope * y through the origin with the circle of the given
		  /// radius around center, solving the quadratic that results from substituting x. The
		  /// slope combines the initial aspect with the two size factors. It returns null when a
		  /// size factor is zero or the line misses the circle (negative or NaN discriminant).
		  /// Example: slope 1, centre (0, 0) and radius √2 give discriminant 4 and the points (1,
		  /// 1) and (-1, -1).
		  /// </summary>
		  private IPoint GetDiagonalDelta(ReshapeRectangleContext reshapeContext, PointD center, double radius, bool greater)
		  {
			SizeD sizeFactor = reshapeContext.SizeChangeFactor;
			if (sizeFactor.Width == 0 || sizeFactor.Height == 0)
			{
			  return null;
			}
			RectD initialBounds = reshapeContext.InitialBounds;
			double slope = initialBounds.Width / initialBounds.Height / sizeFactor.Width * sizeFactor.Height;
			double x = center.X;
			double y = center.Y;
			double discriminant = 2 * slope * x * y - slope * slope * y * y + slope * slope * radius * radius - x * x + radius * radius;
			if (!(discriminant >= 0))
			{
			  return null;
			}
			double y1 = (slope * x + y + Math.Sqrt(discriminant)) / (slope * slope + 1);
			double y2 = (slope * x + y - Math.Sqrt(discriminant)) / (slope * slope + 1);
			double x1 = y1 * slope;
			double x2 = y2 * slope;
			// The flag, compared with whether (x1, y1) is further along the width factor's
			// direction, selects the point: (x1, y1) is returned exactly when the two disagree.
			bool firstIsGreater = x1 * sizeFactor.Width > x2 * sizeFactor.Width;
			if (greater ^ firstIsGreater)
			{
			  return new PointD(x1, y1);
			}
			return new PointD(x2, y2);
		  }

		  /// <summary>
		  /// Turns a wanted change of width (horizontal) or height into a drag delta under the
		  /// current policy. widthDelta and heightDelta are the pair of changes linked through
		  /// Ratio. Example: a height change of 5, ratio 2, the Horizontal policy and width factor
		  /// 1 give widthDelta 10 and the delta (10, 0). The result is null when the policy cannot
		  /// reach the change, and the origin for a zero change.
		  /// </summary>
		  private IPoint GetDeltaForSizeChange(CollectSnapResultsEventArgs args, ReshapeRectangleContext reshapeContext, double sizeDelta, bool horizontal)
		  {
			double ratio = reshapeContext.Ratio;
			double widthFactor = reshapeContext.SizeChangeFactor.Width;
			double heightFactor = reshapeContext.SizeChangeFactor.Height;
			if (widthFactor == 0 && heightFactor == 0)
			{
			  return null;
			}
			if (sizeDelta == 0)
			{
			  return PointD.Origin;
			}
			double widthDelta = sizeDelta * (horizontal ? 1 : ratio);
			double heightDelta = sizeDelta * (horizontal ? 1 / ratio : 1);
			IPoint result = null;
			switch (reshapeContext.ReshapePolicy)
			{
			  // Under None only the requested dimension moves, through its own factor; a zero
			  // factor leaves the result null.
			  case ReshapePolicy.None:
				if (horizontal && widthFactor != 0)
				{
				  result = new PointD(widthDelta / widthFactor, 0);
				}
				else if (!horizontal && heightFactor != 0)
				{
				  result = new PointD(0, heightDelta / heightFactor);
				}
				break;
			  case ReshapePolicy.Horizontal:
				if (widthFactor != 0)
				{
				  result = new PointD(widthDelta / widthFactor, 0);
				}
				break;
			  case ReshapePolicy.Vertical:
				if (heightFactor != 0)
				{
				  result = new PointD(0, heightDelta / heightFactor);
				}
				break;
			  // Projection needs both factors, since the drag changes width and height together.
			  case ReshapePolicy.Projection:
				if (widthFactor != 0 && heightFactor != 0)
				{
				  result = new PointD(widthDelta / widthFactor, heightDelta / heightFactor);
				}
				break;
			  case ReshapePolicy.Minimum:
				if (widthFactor == 0)
				{
				  // With a zero width factor and a positive ratio, AdjustHandles under Minimum
				  // keeps a negative height change and clamps a positive one to zero. A target is
				  // therefore accepted only when the resulting change is not positive. If the
				  // current drag grows the height, which has no effect, the returned dy first
				  // cancels it.
				  double height = heightFactor * args.Delta.Y;
				  if (Math.Min(0, height) + heightDelta <= 0)
				  {
					double dy = (height > 0 ? -args.Delta.Y : 0) + heightDelta / heightFactor;
					result = new PointD(0, dy);
				  }
				}
				else if (heightFactor == 0)
				{
				  double width = widthFactor * args.Delta.X;
				  if (Math.Min(0, width) + widthDelta <= 0)
				  {
					result = new PointD((width > 0 ? -args.Delta.X : 0) + widthDelta / widthFactor, 0);
				  }
				}
				else
				{
				  // With both factors nonzero, the governing term (the smaller of the width change
				  // and the height term times the ratio) gets the requested change directly. The
				  // other component stays at zero unless its term would then fall below the new
				  // governing value; in that case it is raised exactly to that value, so
				  // governance does not switch.
				  double width = args.Delta.X * widthFactor;
				  double height = args.Delta.Y * heightFactor * ratio;
				  if (width < height)
				  {
					double dx = widthDelta / widthFactor;
					double offset = (width - height) / (ratio * heightFactor);
					double dy = heightFactor < 0 ? Math.Min(0, offset + heightDelta / heightFactor) : Math.Max(0, offset + heightDelta / heightFactor);
					result = new PointD(dx, dy);
				  }
				  else
				  {
					double dy = heightDelta / heightFactor;
					double offset = (height - width) / widthFactor;
					result = new PointD(widthFactor < 0 ? Math.Min(0, offset + widthDelta / widthFactor) : Math.Max(0, offset + widthDelta / widthFactor), dy);
				  }
				}
				break;
			  case ReshapePolicy.Maximum:
				if (widthFactor == 0)
				{
				  double height = heightFactor * args.Delta.Y;
				  if (Math.Max(0, height) + heightDelta >= 0)
				  {
					double dy = (height < 0 ? -args.Delta.Y : 0) + heightDelta / heightFactor;
					result = new PointD(0, dy);
				  }
				}
				else if (heightFactor == 0)
				{
				  double width = widthFactor * args.Delta.X;
				  if (Math.Max(0, width) + widthDelta >= 0)
				  {
					result = new PointD((width < 0 ? -args.Delta.X : 0) + widthDelta / widthFactor, 0);
				  }
				}
				else
				{
				  // Mirror of the Minimum case: the larger term governs, and the other component
				  // only moves to keep its term from rising above the new governing value.
				  double width = args.Delta.X * widthFactor;
				  double height = args.Delta.Y * heightFactor * ratio;
				  if (width > height)
				  {
					double dx = widthDelta / widthFactor;
					double offset = (width - height) / (ratio * heightFactor);
					double dy = heightFactor < 0 ? Math.Max(0, offset + heightDelta / heightFactor) : Math.Min(0, offset + heightDelta / heightFactor);
					result = new PointD(dx, dy);
				  }
				  else
				  {
					double dy = heightDelta / heightFactor;
					double offset = (height - width) / widthFactor;
					result = new PointD(widthFactor < 0 ? Math.Max(0, offset + widthDelta / widthFactor) : Math.Min(0, offset + widthDelta / widthFactor), dy);
				  }
				}
				break;
			}
			return result;
		  }

		  /// <summary>
		  /// Reports the matching rectangles together with the node's own layout, tagged by the
		  /// size and the dimension. The weight shrinks with the Manhattan length of the
		  /// correction: a delta of (1, 2) gives 1/4, and a zero delta gives 1.
		  /// </summary>
		  protected virtual void AddSameSizeSnapResult(GraphSnapContext context, CollectSnapResultsEventArgs args, INode node, SnapLineOrientation orientation, IEnumerable<RectD> rectangles, double size, PointD delta)
		  {
			IEnumerable<IRectangle> sameSizeRectangles = new CompositeEnumerable<IRectangle, RectD, IRectangle>(rectangles, new SingletonEnumerable<IRectangle>(node.Layout));
			double weight = 1 / (1 + Math.Abs(delta.X) + Math.Abs(delta.Y));
			bool horizontal = orientation == SnapLineOrientation.Horizontal;
			ResourceKey resourceKey = horizontal ? SnapLine.SnapLineEqualWidthKey : SnapLine.SnapLineEqualHeightKey;
			args.AddSnapResult(new SameSizeSnapResult(weight, delta, new PairTag(size, horizontal), sameSizeRectangles, size, orientation, resourceKey));
		  }
		}
}
