namespace zaldaNia.jalsaTro.UI.Input
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Support;
  using zaldaNia.Canvas;
  using zaldaNia.Support.Annotations;
  using zaldaNia.Support.Extensions;
  using zaldaNia.jalsaTro.UI.Model;
  using Point = zaldaNia.Canvas.Geometry.Point;
  using IPoint = zaldaNia.Canvas.Geometry.IPoint;
  using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;
  
  /// <summary>
  /// Default node reshape handler for the real-time node snapping and node grid snapping.
  /// </summary>
  public class NodeReshapeSnapper : INodeReshapeHandler
  {
    /// <summary>
    /// Override of the reshape handler logic to provide various additional constraints for the reshaping
    /// of nodes, possibly including node snapping and node grid constraints.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The node.</param>
    /// <param name="reshapeContext">The local reshape context.</param>
    public virtual void HandleReshape(SnapController context, SnapSearchEventArgs args,
      INode node, ReshapeParameters reshapeContext)
    {
      // The proposed layout is the initial bounds plus the mouse delta scaled per border. For a
      // right-side handle with a top-left factor of 0 and a size factor of 1, dx = 10 keeps x and
      // adds 10 to the width.
      PointD delta = args.Delta;
      double dx = delta.X;
      double dy = delta.Y;
      double WidthChangeFactor = reshapeContext.SizeChangeFactor.Width;
      double deltaWidth = dx * WidthChangeFactor;
      double HeightChangeFactor = reshapeContext.SizeChangeFactor.Height;
      double deltaHeight = dy*HeightChangeFactor;
      // compute the proposed layout rectangle
      double TopLeftXChangeFactor = reshapeContext.TopLeftChangeFactor.X;
      double deltaXTopLeft = dx*TopLeftXChangeFactor;
      double TopLeftYChangeFactor = reshapeContext.TopLeftChangeFactor.Y;
      double deltaYTopLeft = dy*TopLeftYChangeFactor;
      RectD initialBounds = reshapeContext.InitialBounds;
      double x = initialBounds.X + deltaXTopLeft;
      double y = initialBounds.Y + deltaYTopLeft;
      double width = initialBounds.Width + deltaWidth;
      double height = initialBounds.Height + deltaHeight;
      RectD suggestedLayout = new RectD(x, y, width, height);
      // Grid location snapping is only tried when some grid style is enabled. Size and snap line
      // suggestions are always collected.
      if (context.GridSnapping != 0)
        SnapLocation(context, args, node, reshapeContext, suggestedLayout);
      SnapSize(context, args, node, reshapeContext, suggestedLayout);
      SnapToSnapLines(context, args, node, reshapeContext, suggestedLayout);
    }

    /// <summary>
    /// Method that suggests an appropriate reshape based on node snap lines and snap line providers.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The current node.</param>
    /// <param name="reshapeContext">The local reshape context.</param>
    /// <param name="suggestedLayout">The suggested new layout of the node.</param>
    protected virtual void SnapToSnapLines([NotNull] SnapController context, 
      [NotNull] SnapSearchEventArgs args, [NotNull] INode node, [NotNull] ReshapeParameters reshapeContext, 
      RectD suggestedLayout)
    {      
      double snapDistance = args.SnapDistance;
      double TopLeftXChangeFactor = reshapeContext.TopLeftChangeFactor.X;
      double TopLeftYChangeFactor = reshapeContext.TopLeftChangeFactor.Y;
      double BottomRightXChangeFactor = reshapeContext.BottomRightChangeFactor.X;
      double BottomRightYChangeFactor = reshapeContext.BottomRightChangeFactor.Y;
      IEnumerable<SnapLine> snapLines = CollectSnapLines(context, node, reshapeContext, suggestedLayout);
      double x = suggestedLayout.X;
      double y = suggestedLayout.Y;
      double width = suggestedLayout.Width;
      double height = suggestedLayout.Height;
      double maxX = suggestedLayout.MaxX;
      double maxY = suggestedLayout.MaxY;
      foreach (SnapLine line in snapLines) {
        if (line.Orientation == Orientation2.Vertical) {
          PointD snapLocation = line.Coordinates;
          PointD intersection = new PointD(snapLocation.X, y + height * 0.5);
          if (line.SnapType == Alignment.Left) {
            // A zero factor means the left border does not move with this handle, so the line can
            // never be reached. Lines whose extent misses the node's vertical span are skipped as
            // well. The zero check also keeps the division below from running with a zero divisor.
            if (TopLeftXChangeFactor == 0 || line.From >= maxY || line.To <= y) {
              continue;
            }
            // Delta is measured in mouse movement, not in border movement: the border offset is
            // divided by the factor that maps mouse movement onto this border. With the border at
            // x = 100, the line at 104 and a factor of 0.5, the mouse must travel 8 for the border
            // to reach the line.
            double delta = (snapLocation.X - x) / TopLeftXChangeFactor;
            // This is the width the node would have after moving the mouse by delta. It is checked
            // against the size limits before the line is offered.
            double newWidth = maxX - x + reshapeContext.SizeChangeFactor.Width * delta;
            if (Math.Abs(delta) >= snapDistance) {
              continue;
            }
            if (newWidth < reshapeContext.MinimumSize.Width || newWidth > reshapeContext.MaximumSize.Width) {
              continue;
            }
            // A negative width in the enclosed area means there is no enclosed-area constraint.
            // Otherwise the snapped left border must stay at or left of the area's left edge, so
            // the node still encloses it.
            if (reshapeContext.MinimumEnclosedArea.Width < 0 ||
                reshapeContext.MinimumEnclosedArea.X >= x + TopLeftXChangeFactor * delta) {
              AddSnapResult(context, args, node, line, delta, intersection);
            }
          } else if (line.SnapType == Alignment.Right) {
            if (BottomRightXChangeFactor == 0 || line.From >= maxY || line.To <= y) {
              continue;
            }
            double delta = (snapLocation.X - maxX) / BottomRightXChangeFactor;
            double newWidth = maxX - x + reshapeContext.SizeChangeFactor.Width * delta;
            if (Math.Abs(delta) >= snapDistance) {
              continue;
            }
            if (newWidth < reshapeContext.MinimumSize.Width || newWidth > reshapeContext.MaximumSize.Width) {
              continue;
            }
            // The right border must stay at or right of the enclosed area's right edge after the
            // snap. A negative width disables this check.
            if (reshapeContext.MinimumEnclosedArea.Width < 0 ||
                RectangleExtensions.GetRight(reshapeContext.MinimumEnclosedArea) <= maxX + BottomRightXChangeFactor * delta) {
              AddSnapResult(context, args, node, line, delta, intersection);
            }
          }
        } else {
          PointD snapLocation = line.Coordinates;
          PointD intersection = new PointD(x + width * 0.5, snapLocation.Y);
          if (line.SnapType == Alignment.Top) {
            if (TopLeftYChangeFactor == 0 || line.From >= maxX || line.To <= x) {
              continue;
            }
            double delta = (snapLocation.Y - y) / TopLeftYChangeFactor;
            double newHeight = maxY - y + reshapeContext.SizeChangeFactor.Height * delta;
            if (Math.Abs(delta) >= snapDistance) {
              continue;
            }
            if (newHeight < reshapeContext.MinimumSize.Height || newHeight > reshapeContext.MaximumSize.Height) {
              continue;
            }
            // The top border must stay at or above the enclosed area's top after the snap. A
            // negative height disables this check.
            if (reshapeContext.MinimumEnclosedArea.Height < 0 ||
                reshapeContext.MinimumEnclosedArea.Y >= y + TopLeftYChangeFactor * delta) {
              AddSnapResult(context, args, node, line, delta, intersection);
            }
          } else if (line.SnapType == Alignment.Bottom) {
            if (BottomRightYChangeFactor == 0 || line.From >= maxX || line.To <= x) {
              continue;
            }
            double delta = (snapLocation.Y - maxY) / BottomRightYChangeFactor;
            double newHeight = maxY - y + reshapeContext.SizeChangeFactor.Height * delta;
            if (Math.Abs(delta) >= snapDistance) {
              continue;
            }
            if (newHeight < reshapeContext.MinimumSize.Height || newHeight > reshapeContext.MaximumSize.Height) {
              continue;
            }
            // The bottom border must stay at or below the enclosed area's bottom after the snap. A
            // negative height disables this check.
            if (reshapeContext.MinimumEnclosedArea.Height < 0 ||
                RectangleExtensions.GetBottom(reshapeContext.MinimumEnclosedArea) <= maxY + BottomRightYChangeFactor * delta) {
              AddSnapResult(context, args, node, line, delta, intersection);
            }
          }
        }
      }
    }

    /// <summary>
    /// Collects the fixed and additional snap lines that are relevant for the borders of the node that are changed by the reshape.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="node">The current node.</param>
    /// <param name="reshapeContext">The local reshape context.</param>
    /// <param name="suggestedLayout">The suggested new layout of the node.</param>
    /// <returns>The snap lines to consider.</returns>
    [NotNull]
    protected virtual IEnumerable<SnapLine> CollectSnapLines([NotNull] SnapController context, [NotNull] INode node,
      [NotNull] ReshapeParameters reshapeContext, RectD suggestedLayout)
    {
      double TopLeftXChangeFactor = reshapeContext.TopLeftChangeFactor.X;
      double TopLeftYChangeFactor = reshapeContext.TopLeftChangeFactor.Y;
      double BottomRightXChangeFactor = reshapeContext.BottomRightChangeFactor.X;
      double BottomRightYChangeFactor = reshapeContext.BottomRightChangeFactor.Y;
      // Only borders that move with the dragged handle ask for lines. Horizontal lines can only
      // align the top or bottom border, and vertical lines only the left or right border.
      Alignment horizontalAlignments = (TopLeftYChangeFactor != 0 ? Alignment.Top : 0) |
                                       (BottomRightYChangeFactor != 0 ? Alignment.Bottom : 0);
      Alignment verticalAlignments = (TopLeftXChangeFactor != 0 ? Alignment.Left : 0) |
                                     (BottomRightXChangeFactor != 0 ? Alignment.Right : 0);
      // The search area is grown by the snap distance, so lines just outside the proposed layout
      // are still found.
      RectD searchArea = suggestedLayout.Inflate(context.SnapDistance);
      IEnumerable<SnapLine> horizontalFixedLines = context.GetFixedNodeSnapLines(Orientation2.Horizontal, horizontalAlignments, searchArea);
      IEnumerable<SnapLine> verticalFixedLines = context.GetFixedNodeSnapLines(Orientation2.Vertical, verticalAlignments, searchArea);
      ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine> fixedLines =
        new ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine>(verticalFixedLines, horizontalFixedLines);
      IEnumerable<SnapLine> verticalAdditionalLines = context.GetAdditionalSnapLines(Orientation2.Vertical, verticalAlignments, searchArea);
      IEnumerable<SnapLine> horizontalAdditionalLines = context.GetAdditionalSnapLines(Orientation2.Horizontal, horizontalAlignments, searchArea);
      ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine> additionalLines =
        new ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine>(horizontalAdditionalLines, verticalAdditionalLines);
      return new ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine>(fixedLines, additionalLines);
    }

    /// <summary>
    /// Simple convenience method that adds a snap result for the given snap line.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The current node.</param>
    /// <param name="snapLine">The snap line that has been snapped.</param>
    /// <param name="delta">The amount the snap point is off the appropriate snap location.</param>
    /// <param name="snapPoint">The snap location.</param>
    protected virtual void AddSnapResult([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args,
      [NotNull] INode node, [NotNull] SnapLine snapLine, double delta, PointD snapPoint)
    {
      // Closer lines get a higher weight: with a snap distance of 10 and a delta of 4, the weight
      // is 6. SnapToSnapLines only calls this when |delta| is below the snap distance, so the
      // weight it passes is always positive.
      args.AddSnapResult(new SnapLineSnapResult(args.SnapDistance - Math.Abs(delta), delta, snapLine.Tag, snapLine,
        snapPoint, node));
    }

    /// <summary>
    /// Method that suggests a reshape so that the width or height of the node equals the size of other nodes.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The current node.</param>
    /// <param name="reshapeContext">The local reshape context.</param>
    /// <param name="suggestedLayout">The suggested new layout of the node.</param>
    protected virtual void SnapSize([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args,
      [NotNull] INode node, [NotNull] ReshapeParameters reshapeContext, RectD suggestedLayout)
    {
      double widthChangeFactor = reshapeContext.SizeChangeFactor.Width;
      double heightChangeFactor = reshapeContext.SizeChangeFactor.Height;
      PointD delta = args.Delta;
      RectD initialBounds = reshapeContext.InitialBounds;
      // A zero size factor means this handle cannot change the width, so no equal-width snap is
      // offered.
      if (widthChangeFactor != 0) {
        double newWidth = initialBounds.Width + delta.X * widthChangeFactor;
        // 1 / factor converts a size difference into mouse movement. With a factor of 2, a width
        // that is off by 6 needs 3 units of mouse travel.
        AddSizeSnap(context, args, 1 / widthChangeFactor, newWidth, true, reshapeContext.MinimumSize.Width,
          reshapeContext.MaximumSize.Width, node);
      }
      if (heightChangeFactor != 0) {
        double newHeight = initialBounds.Height + delta.Y * heightChangeFactor;
        AddSizeSnap(context, args, 1 / heightChangeFactor, newHeight, false, reshapeContext.MinimumSize.Height,
          reshapeContext.MaximumSize.Height, node);
      }
    }

    /// <summary>
    /// Method that suggests an appropriate reshape based only on the grid snapping capabilities of 
    /// the <see cref="IGridSnapper{T}"/> that is registered either with the current 
    /// <see cref="SnapController"/> or with the canvas context.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The node.</param>
    /// <param name="reshapeContext">The local reshape context.</param>
    /// <param name="suggestedLayout">The suggested new layout of the node.</param>
    protected virtual void SnapLocation([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args,
      [NotNull] INode node, [NotNull] ReshapeParameters reshapeContext, RectD suggestedLayout) {
      // A snapper set on the controller takes precedence. The lookup in the input context is only
      // the fallback.
      IGridSnapper<INode> gridSnapper = context.NodeGridConstraintProvider;
      if (gridSnapper == null) {
        gridSnapper = LookupExtensions.Get<IGridSnapper<INode>>(args.Context);
      }
      if (gridSnapper == null) {
        return;
      }
      double snapDelta = context.GridSnapDistance;
      Point point = new Point();
      SnapPolicy fitX;
      SnapPolicy fitY;
      HandlePositions reshapePosition = reshapeContext.ReshapePosition;
      // The corner or border that the handle moves is the point snapped to the grid. Handles that
      // only move one axis never snap the other axis.
      switch (reshapePosition) {
        case HandlePositions.NorthWest:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.TopLeft);
          break;
        case HandlePositions.North:
          fitX = SnapPolicy.NoSnapping;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.TopLeft);
          break;
        case HandlePositions.NorthEast:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.TopRight);
          break;
        case HandlePositions.West:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.NoSnapping;
          point.Set(suggestedLayout.TopLeft);
          break;
        case HandlePositions.East:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.NoSnapping;
          point.Set(suggestedLayout.BottomRight);
          break;
        case HandlePositions.SouthWest:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.BottomLeft);
          break;
        case HandlePositions.South:
          fitX = SnapPolicy.NoSnapping;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.BottomRight);
          break;
        case HandlePositions.SouthEast:
          fitX = SnapPolicy.ToNearest;
          fitY = SnapPolicy.ToNearest;
          point.Set(suggestedLayout.BottomRight);
          break;
        // Handles not listed here get no grid suggestion.
        default:
          return;
      }
      // Snapping an x coordinate needs vertical grid lines or grid points. Snapping a y coordinate
      // needs horizontal grid lines or grid points.
      bool snapHorizontalBorders =
        (context.GridSnapping & (GridStyles.VerticalLines | GridStyles.GridPoints)) != 0;
      bool snapVerticalBorders =
        (context.GridSnapping & (GridStyles.HorizontalLines | GridStyles.GridPoints)) != 0;
      if (!snapHorizontalBorders) {
        fitX = SnapPolicy.NoSnapping;
      }
      if (!snapVerticalBorders) {
        fitY = SnapPolicy.NoSnapping;
      }
      PointD originalPoint = PointExtensions.ToPointD(point);
      // If the snapper reports no snap, no grid result is added at all.
      if (!gridSnapper.SnapToGrid(args.Context, node, point, fitX, fitY)) {
        return;
      }
      SizeD sizeChangeFactor = reshapeContext.SizeChangeFactor;
      PointD topLeftChangeFactor = reshapeContext.TopLeftChangeFactor;
      PointD bottomRightChangeFactor = reshapeContext.BottomRightChangeFactor;
      PointD snappedPoint = PointExtensions.ToPointD(point);
      PointD delta = snappedPoint - originalPoint;
      double newWidth = suggestedLayout.Width + delta.X * sizeChangeFactor.Width;
      bool wasConstrained = false;
      // Reset to the unsnapped point so that an axis that is not constrained below keeps its
      // original value for the second snap.
      point.Set(originalPoint);
      var minimumSize = reshapeContext.MinimumSize;
      RectD initialBounds = reshapeContext.InitialBounds;
      var maximumSize = reshapeContext.MaximumSize;
      // If the nearest grid position would make the node too small, the point is moved to where
      // the width reaches the minimum. It is then snapped only in the direction that keeps the
      // width at or above it. addOnX is that limit expressed in mouse movement.
      if (newWidth < minimumSize.Width && fitX == SnapPolicy.ToNearest && sizeChangeFactor.Width != 0) {
        double addOnX = (minimumSize.Width - initialBounds.Width) / sizeChangeFactor.Width;
        if (sizeChangeFactor.Width > 0) {
          fitX = SnapPolicy.ToGreater;
          point.X = initialBounds.MaxX + bottomRightChangeFactor.X * addOnX;
        } else {
          fitX = SnapPolicy.ToSmaller;
          point.X = initialBounds.X + topLeftChangeFactor.X * addOnX;
        }
        wasConstrained = true;
      }
      // This is the counterpart for the maximum width: snap away from the limit so the width does
      // not exceed it.
      if (newWidth > maximumSize.Width && fitX == SnapPolicy.ToNearest && sizeChangeFactor.Width != 0) {
        double addOnX = (maximumSize.Width - initialBounds.Width) / sizeChangeFactor.Width;
        if (sizeChangeFactor.Width < 0) {
          fitX = SnapPolicy.ToGreater;
          point.X = initialBounds.X + topLeftChangeFactor.X * addOnX;
        } else {
          fitX = SnapPolicy.ToSmaller;
          point.X = initialBounds.MaxX + bottomRightChangeFactor.X * addOnX;
        }
        wasConstrained = true;
      }
      double newHeight = suggestedLayout.Height + delta.Y * sizeChangeFactor.Height;
      // This applies the same minimum rule to the height.
      if (newHeight < minimumSize.Height && fitY == SnapPolicy.ToNearest && sizeChangeFactor.Height != 0) {
        double addOnY = (minimumSize.Height - initialBounds.Height) / sizeChangeFactor.Height;
        if (sizeChangeFactor.Height > 0) {
          fitY = SnapPolicy.ToGreater;
          point.Y = initialBounds.MaxY + bottomRightChangeFactor.Y * addOnY;
        } else {
          fitY = SnapPolicy.ToSmaller;
          point.Y = initialBounds.Y + topLeftChangeFactor.Y * addOnY;
        }
        wasConstrained = true;
      }
      // This applies the same maximum rule to the height.
      if (newHeight > maximumSize.Height && fitY == SnapPolicy.ToNearest && sizeChangeFactor.Height != 0) {
        double addOnY = (maximumSize.Height - initialBounds.Height) / sizeChangeFactor.Height;
        if (sizeChangeFactor.Height < 0) {
          fitY = SnapPolicy.ToGreater;
          point.Y = initialBounds.Y + topLeftChangeFactor.Y * addOnY;
        } else {
          fitY = SnapPolicy.ToSmaller;
          point.Y = initialBounds.MaxY + bottomRightChangeFactor.Y * addOnY;
        }
        wasConstrained = true;
      }
      // The constrained point is snapped again and all deltas and sizes are recomputed from that
      // result.
      if (wasConstrained) {
        if (!gridSnapper.SnapToGrid(args.Context, node, point, fitX, fitY)) {
          return;
        }
        snappedPoint = PointExtensions.ToPointD(point);
        delta = snappedPoint - originalPoint;
        newWidth = suggestedLayout.Width + delta.X * sizeChangeFactor.Width;
        newHeight = suggestedLayout.Height + delta.Y * sizeChangeFactor.Height;
      }
      // An axis only counts as snapped if its resulting size stays within the minimum and maximum.
      // Otherwise its delta is not applied to the cursor location.
      bool xSnapped = fitX != SnapPolicy.NoSnapping && newWidth >= minimumSize.Width && newWidth <= maximumSize.Width;
      bool ySnapped = fitY != SnapPolicy.NoSnapping && newHeight >= minimumSize.Height && newHeight <= maximumSize.Height;
      PointD snappedLocation = args.NewLocation;
      if (xSnapped) {
        snappedLocation.X += delta.X;
      }
      if (ySnapped) {
        snappedLocation.Y += delta.Y;
      }
      // A grid point snap needs both axes snapped and a total distance within the grid snap
      // distance. The squared comparison avoids a square root. When it applies, it replaces the
      // line results, so the method returns.
      if (xSnapped && ySnapped && (context.GridSnapping & GridStyles.GridPoints) == GridStyles.GridPoints &&
          delta.SquaredVectorLength <= snapDelta * snapDelta) {
        AddGridSnap(context, args, node, gridSnapper, snappedPoint, snappedLocation);
        return;
      }
      if (xSnapped && (context.GridSnapping & GridStyles.VerticalLines) == GridStyles.VerticalLines &&
          Math.Abs(delta.X) < snapDelta) {
        // The node's extent is widened outward to the surrounding horizontal grid lines. The shown
        // snap line then runs from grid line to grid line.
        point.X = suggestedLayout.CenterX;
        point.Y = suggestedLayout.MinY + delta.Y;
        gridSnapper.SnapToGrid(args.Context, node, point, SnapPolicy.NoSnapping, SnapPolicy.ToSmaller);
        double topY = point.Y;
        point.X = suggestedLayout.CenterX;
        point.Y = suggestedLayout.MaxY + delta.Y;
        gridSnapper.SnapToGrid(args.Context, node, point, SnapPolicy.NoSnapping, SnapPolicy.ToGreater);
        double bottomY = point.Y;
        // Which side is reported follows the sign of the width factor: a negative factor means the
        // dragged border is the left one.
        AddSnapLine(context, args, node, sizeChangeFactor.Width < 0 ? Alignment.Left : Alignment.Right,
          RectangleExtensions.GetHandle(node.Layout, reshapeContext.ReshapePosition), delta.X, snappedLocation,
          topY, bottomY, new PointD(snappedPoint.X, suggestedLayout.CenterY));
      }
      if (ySnapped && (context.GridSnapping & GridStyles.HorizontalLines) == GridStyles.HorizontalLines &&
          Math.Abs(delta.Y) < snapDelta) {
        // This mirrors the vertical case: the left and right ends of the shown line are widened
        // outward to grid lines.
        point.Y = suggestedLayout.CenterY;
        point.X = suggestedLayout.MinX + delta.X;
        gridSnapper.SnapToGrid(args.Context, node, point, SnapPolicy.ToSmaller, SnapPolicy.NoSnapping);
        double leftX = point.X;
        point.Y = suggestedLayout.CenterY;
        point.X = suggestedLayout.MaxX + delta.X;
        gridSnapper.SnapToGrid(args.Context, node, point, SnapPolicy.ToGreater, SnapPolicy.NoSnapping);
        double rightX = point.X;
        AddSnapLine(context, args, node, sizeChangeFactor.Height < 0 ? Alignment.Top : Alignment.Bottom,
          RectangleExtensions.GetHandle(node.Layout, reshapeContext.ReshapePosition), delta.Y, snappedLocation,
          leftX, rightX, new PointD(suggestedLayout.CenterX, snappedPoint.Y));
      }
    }

    /// <summary>
    /// Simple convenience method that adds a snap result for a snap line with the given values to the event arguments.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The node.</param>
    /// <param name="snapLineType">The snap line type of the line.</param>
    /// <param name="snapLineLocation">The location of the snapline in the given context geometry.</param>
    /// <param name="delta">The delta corresponding to the snap.</param>
    /// <param name="snappedLocation">The location to which the cursor should jump if the snap lines are accepted.</param>
    /// <param name="from">The from value for the snap line.</param>
    /// <param name="to">The to value for the snap line.</param>
    /// <param name="snapLinePoint">The point for the snap line.</param>
    protected virtual void AddSnapLine([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, [NotNull] INode node,
                                       Alignment snapLineType, [NotNull] IPoint snapLineLocation, double delta, PointD snappedLocation,
                                       double from, double to, PointD snapLinePoint)
    {
      bool horizontal = (snapLineType & Alignment.Horizontal) != 0;
      // The handle location is passed on as the line's location, so the line follows the handle.
      IPoint snide = snapLineLocation;
      Orientation2 orientation = horizontal ? Orientation2.Horizontal : Orientation2.Vertical;
      PointSnapLine line = new PointSnapLine(snide, orientation, snapLineType, SnapLine.SnapLineFixedLineKey, snapLinePoint, from,
                                   to, this, 500);
      args.AddSnapResult(new SnapLineSnapResult(1000, delta, line, line, snappedLocation, node));
    }

    /// <summary>
    /// Adds a snap result that snaps the reshaped node to the given grid point.
    /// </summary>
    /// <param name="context">The context for which the event is thrown.</param>
    /// <param name="args">The reshape event arguments</param>
    /// <param name="node">The node for which the event is thrown.</param>
    /// <param name="provider">The grid snapper that has computed the grid point.</param>
    /// <param name="gridSnappedPoint">The grid snapped point.</param>
    /// <param name="snappedLocation">The location to which the cursor should jump if the snap result is accepted.</param>
    protected virtual void AddGridSnap([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, [NotNull] INode node, 
      [NotNull] IGridSnapper<INode> provider, PointD gridSnappedPoint, PointD snappedLocation)
    {
      // give highest preference to the grid snapping
      GridSnapPoint<INode> gridSnapLine = new GridSnapPoint<INode>(provider, gridSnappedPoint);
      // The fixed weight of 1000 is the same one AddSnapLine gives to grid line results.
      args.AddSnapResult(SnapResult.Create(snappedLocation, 1000, gridSnapLine, gridSnapLine, SnapTypes.SnappedXY));
    }

    /// <summary>
    /// Tries to find other nodes whose size is close to the given size and adds an equal size snap result for them.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="factor">The factor that converts a size change into a mouse movement.</param>
    /// <param name="size">The suggested size.</param>
    /// <param name="horizontal">Whether the width or the height is snapped.</param>
    /// <param name="minimumSize">The minimum size of the node.</param>
    /// <param name="maximumSize">The maximum size of the node.</param>
    /// <param name="node">The current node.</param>
    private void AddSizeSnap(SnapController context, SnapSearchEventArgs args, double factor, double size,
      bool horizontal, double minimumSize, double maximumSize, INode node)
    {
      double snappedSize;
      IEnumerable<RectD> rectangles;
      // The searched size range is clipped to the node's minimum and maximum, so a found size is
      // never outside the limits.
      bool found = horizontal
        ? context.TryGetWidthSnap(size, Math.Min(maximumSize, size + args.SnapDistance),
            Math.Max(minimumSize, size - args.SnapDistance), out snappedSize, out rectangles)
        : context.TryGetHeightSnap(size, Math.Min(maximumSize, size + args.SnapDistance),
            Math.Max(minimumSize, size - args.SnapDistance), out snappedSize, out rectangles);
      // No result is added when the current size itself already violates the limits, even if a
      // matching size exists.
      if (!found || size < minimumSize || size > maximumSize) {
        return;
      }
      double snapDelta = (snappedSize - size) * factor;
      // The weight falls as the needed mouse movement grows: 0 gives 1, and 3 gives 0.25.
      double weight = snapDelta != 0 ? 1 / (1 + Math.Abs(snapDelta)) : 1;
      if (weight > 0) {
        AddEqualSizeSnap(context, args, node, horizontal ? Orientation2.Horizontal : Orientation2.Vertical,
          rectangles, snappedSize, snapDelta);
      }
    }

    /// <summary>
    /// Adds a snap result that makes the node as wide or as high as the given rectangles.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="args">The current event arguments.</param>
    /// <param name="node">The current node.</param>
    /// <param name="orientation">Whether the width or the height is snapped.</param>
    /// <param name="rectangles">The rectangles that have the final size.</param>
    /// <param name="finalSize">The size the node gets if the snap result is accepted.</param>
    /// <param name="snapDelta">The amount the current size is off the final size.</param>
    protected virtual void AddEqualSizeSnap([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args,
      [NotNull] INode node, Orientation2 orientation, [NotNull] IEnumerable<RectD> rectangles, double finalSize,
      double snapDelta)
    {
      // The node's own layout is added to the matched rectangles, so it is part of the equal-size
      // result.
      IEnumerable<IRectangle> allRectangles = new ConcatenatedEnumerable<IRectangle, RectD, IRectangle>(rectangles,
        new NodeLayoutAdapter<IRectangle>(node.Layout));
      // This is the same weight formula as in AddSizeSnap: 1 / (1 + |snapDelta|), and 1 when no
      // movement is needed.
      double weight = snapDelta != 0 ? 1 / (1 + Math.Abs(snapDelta)) : 1;
      bool horizontal = orientation == Orientation2.Horizontal;
      ResourceKey resourceKey = horizontal ? SnapLine.SnapLineEqualWidthKey : SnapLine.SnapLineEqualHeightKey;
      args.AddSnapResult(new EqualSizeSnapResult(weight, snapDelta, KeyFactory.Create(finalSize, horizontal), allRectangles,
        finalSize, orientation, resourceKey));
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public NodeReshapeSnapper()
    {
    }

    /// <summary>
    /// The shared instance of this handler.
    /// </summary>
    public static readonly INodeReshapeHandler Instance = new NodeReshapeSnapper();
  }
}
