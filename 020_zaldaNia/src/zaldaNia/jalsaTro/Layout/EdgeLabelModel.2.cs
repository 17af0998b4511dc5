using System;
using System.Linq;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  /// A label model that places edge labels on or beside the segments of an edge path.
  /// </summary>
  /// <remarks>
  /// Candidate positions are created at the start and at the end of each path segment and,
  /// where there is room, between them. Positions near the source or target node are moved
  /// so that they keep clear of the node.
  /// </remarks>
  public class EdgeLabelModel : ILabelModel
  {
    /// <summary>
    /// The parameter that describes a label position for the
    /// <see cref="EdgeLabelModel.GetLabelLayout"/> method.
    /// </summary>
    internal class PlacementParameter
    {
      private readonly int _index;
      private readonly double _offsetFactor;
      private readonly bool _left;

      public PlacementParameter(int index, double offsetFactor, bool left)
      {
        _index = index;
        _offsetFactor = offsetFactor;
        _left = left;
      }

      /// <summary>
      /// The index of the path segment. Negative values count from the end of the path.
      /// </summary>
      public virtual int GetPosition()
      {
        return _index;
      }

      /// <summary>
      /// The position between the start (0) and the end (1) of the segment.
      /// </summary>
      public virtual double GetOffset()
      {
        return _offsetFactor;
      }

      /// <summary>
      /// Whether the label is placed on the other side of the path.
      /// </summary>
      public virtual bool IsAbsolute()
      {
        return _left;
      }
    }

    /// <summary>
    /// The margin kept around the end nodes.
    /// </summary>
    private const double NODE_MARGIN = 5.0;

    /// <summary>
    /// A constant used when checking whether the two points are equal.
    /// </summary>
    private const double DELTA = 0.0001;

    /// <summary>
    /// A tiny length used to extend degenerate segments.
    /// </summary>
    private const double EPSILON = 1.0e-6;

    /// <summary>
    /// Direction classes of a path segment, see <see cref="getQuadrant"/>.
    /// </summary>
    private const sbyte VERTICAL_FORWARD = 0;
    private const sbyte VERTICAL_BACKWARD = 1;
    private const sbyte HORIZONTAL_BACKWARD = 2;
    private const sbyte HORIZONTAL_FORWARD = 3;

    /// <summary>
    /// Holds the private value for the <see cref="EdgeLabelModel.Rotation"/> property.
    /// </summary>
    private double _rotation;

    /// <summary>
    /// Holds the private value for the <see cref="EdgeLabelModel.Mode"/> property.
    /// </summary>
    private readonly sbyte _mode;

    /// <summary>
    /// Holds the private value for the <see cref="EdgeLabelModel.Distance"/> property.
    /// </summary>
    private double _distance = 5.0;

    /// <summary>
    /// Holds the private value for the <see cref="EdgeLabelModel.DistanceRelativeToEdge"/>
    /// property.
    /// </summary>
    private bool _distanceRelativeToEdge = true;

    /// <summary>
    /// Holds the private value for the <see cref="EdgeLabelModel.AutoRotationEnabled"/>
    /// property.
    /// </summary>
    private bool _autoRotationEnabled = true;

    private static readonly Vector2D XAxis = new Vector2D(1, 0);

    /// <summary>
    /// Simple constructor for this class.
    /// </summary>
    /// <param name="mode">Describes the label placement.</param>
    public EdgeLabelModel(LabelPlacementMode mode)
    {
      this._mode = (sbyte) mode;
    }

    /// <summary>
    /// The placement mode.
    /// </summary>
    public virtual LabelPlacementMode Mode
    {
      get { return (LabelPlacementMode) _mode; }
    }

    /// <summary>
    /// Specifies whether the side of the path on which labels are placed is determined
    /// relative to the direction of the segment rather than relative to the x-axis.
    /// </summary>
    public virtual bool DistanceRelativeToEdge
    {
      get { return _distanceRelativeToEdge;}
      set { _distanceRelativeToEdge = value; }
    }

    /// <summary>
    /// The distance between the label and the edge path.
    /// Default value: 5.0 .
    /// </summary>
    public virtual double Distance
    {
      get { return _distance;}
      set { _distance = value; }
    }

    /// <summary>
    /// Specifies whether the labels should be rotated in such a way that they
    /// are placed along the segment of the edge path.
    /// </summary>
    public virtual bool AutoRotationEnabled
    {
      get { return _autoRotationEnabled; }
      set { _autoRotationEnabled = value; }
    }

    /// <summary>
    /// An angle that is subtracted from the computed angle of the labels.
    /// </summary>
    public virtual double Rotation
    {
      get { return _rotation;}
      set { _rotation = value; }
    }

    /// <summary>
    /// Creates a default parameter that can be passed to <see cref="GetLabelLayout" />.
    /// </summary>
    public virtual object DefaultParameter
    {
      get
      {
        return new PlacementParameter(0, 0, false);
      }
    }

    /// <summary>
    /// Computes the oriented box of a label for the given parameter.
    /// </summary>
    /// <param name="labelSize">The size of the label.</param>
    /// <param name="edgeLayout">The layout of an edge this label belongs to.</param>
    /// <param name="sourceNode">The node layout for the source node of the edge.</param>
    /// <param name="targetNode">The node layout for the target node of the edge.</param>
    /// <param name="para">An instance of type <see cref="EdgeLabelModel.PlacementParameter" />, or
    /// <code>null</code> to use the <see cref="DefaultParameter"/>.</param>
    /// <returns>The oriented box of the label.</returns>
    public virtual OrientedRectangle GetLabelLayout(Size2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode, object para)
    {
      // A non-null argument that is not a PlacementParameter makes this cast throw an
      // InvalidCastException.
      PlacementParameter param = (PlacementParameter) (para != null ? para : DefaultParameter);
      int index = param.GetPosition();
      double offsetFactor = param.GetOffset();
      bool left = param.IsAbsolute();

      OrientedRectangle result = new OrientedRectangle(new Point2D(0, 0), labelSize);
      // When auto rotation is off, the label keeps the fixed angle 2*PI - Rotation.
      result.Angle = 2 * Math.PI - _rotation;
      Polyline path = EdgePathHelper.GetPath(edgeLayout, sourceNode, targetNode, 0);

      // An empty path, or a path whose only segment has no length, has no segment to place on. The
      // label is then centered on that point, or placed at the top-left corner of the source node
      // when there are fewer than two points.
      if (path.Length() < 2 || (path.Length() == 2 && Point2D.Distance(path.First, path.Last) < DELTA))
      {
        if (path.Length() >= 2)
        {
          Point2D first = path.First;
          result.SetCenter(first.X, first.Y);
        }
        else
        {
          RectD bb = result.BoundingBox;
          result.SetCenter(sourceNode.X + bb.Width * 0.5, sourceNode.Y + bb.Height * 0.5);
        }
        return result;
      }

      // Negative indices count from the end of the path, and both directions are clamped to
      // existing segments. With 5 points (segments 0..3), index -1 gives 5-1-1 = 3, index -4 gives
      // 0, and index 7 is clamped to 3.
      int segIndex = index >= 0 ? Math.Min(path.Length() - 2, index) : Math.Max(0, path.Length() - 1 + index);
      LineSegment curSeg = path.GetSegment(segIndex);
      if (curSeg == null)
      {
        RectD bounds = result.BoundingBox;
        result.SetCenter(sourceNode.X + bounds.Width * 0.5, sourceNode.Y + bounds.Height * 0.5);
        return result;
      }

      Point2D firstPoint = curSeg.FirstEndPoint;
      Point2D lastPoint = curSeg.SecondEndPoint;
      if (curSeg.Length() == 0)
      {
        // A zero-length segment has no direction. It is given the direction from the target end to
        // the source end, taken from the node centers plus the port offsets. The tiny length
        // affects only the direction.
        double dx = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.X -
                    (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.X);
        double dy = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.Y -
                    (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.Y);

        // If both ends coincide as well, the segment falls back to the positive x direction.
        if (dx == 0.0 && dy == 0.0)
        {
          lastPoint = new Point2D(firstPoint.X + EPSILON, firstPoint.Y);
        }
        else
        {
          double length = Math.Sqrt(dx * dx + dy * dy);
          lastPoint = new Point2D(firstPoint.X + EPSILON * dx / length, firstPoint.Y + EPSILON * dy / length);
        }
        curSeg = new LineSegment(firstPoint, lastPoint);
      }

      if (_autoRotationEnabled)
      {
        result.Angle = normalizeAngle(Vector2D.Angle(curSeg.GetDirection(), XAxis) - _rotation);
      }

      double d = 0;
      // Mode 0 places labels on the line itself, so there is no lateral distance.
      if (_mode != 0)
      {
        // Left labels use the negated distance, which places them on the other side of the
        // segment.
        d = left ? -_distance : _distance;
      }

      // position at the start of the segment
      OrientedRectangle startRect = new OrientedRectangle(result);
      // Only the first segment can start inside the source node's area. Other segment starts are
      // plain bends.
      if (segIndex == 0 && isNearNode(sourceNode, firstPoint, NODE_MARGIN))
      {
        relaxLabelAtSource(startRect, curSeg, sourceNode, d);
      }
      else
      {
        relaxLabel(startRect, curSeg, firstPoint, d);
      }

      // position at the end of the segment
      OrientedRectangle endRect = new OrientedRectangle(result);
      // Only the last segment can end inside the target node's area.
      if (segIndex >= path.Length() - 2 && isNearNode(targetNode, lastPoint, NODE_MARGIN))
      {
        relaxLabelAtTarget(endRect, curSeg, targetNode, d);
      }
      else
      {
        relaxLabel(endRect, curSeg, lastPoint, d);
      }

      // The stored offset blends linearly between the start box and the end box. An offset of 0
      // gives the start anchor, 1 gives the end anchor, and 0.5 gives the point halfway between
      // the two anchors.
      result.Anchor = new Point2D(startRect.AnchorX * (1 - offsetFactor) + endRect.AnchorX * offsetFactor,
        startRect.AnchorY * (1 - offsetFactor) + endRect.AnchorY * offsetFactor);
      return result;
    }

    /// <summary>
    /// Creates the candidate positions of a label along the segments of the edge's path.
    /// </summary>
    /// <param name="label">The label to create candidates for.</param>
    /// <param name="edgeLayout">The layout of an edge this label belongs to.</param>
    /// <param name="sourceNode">The node layout for the source node of the edge.</param>
    /// <param name="targetNode">The node layout for the target node of the edge.</param>
    /// <returns>A collection of <see cref="LabelLayoutEntry"/> instances.</returns>
    public virtual PointPath CreateCandidates(IEdgeLabelLayout label, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
    {
      PointPath result = new PointPath();
      Point2D[] points = EdgePathHelper.GetPath(edgeLayout, sourceNode, targetNode, 0).ToArray();

      if (points.Length < 2 || (points.Length == 2 && Point2D.Distance(points[0], points[1]) < DELTA))
      {
        OrientedRectangle box = new OrientedRectangle(label.OrientedBox);
        if (points.Length >= 2)
        {
          box.SetCenter(points[0].X, points[0].Y);
        }
        else
        {
          // Here the fallback box sits above the source node's top-left corner, while
          // GetLabelLayout places it below. A candidate and its computed layout can therefore
          // differ in this case.
          box.SetCenter(sourceNode.X + box.Width * 0.5, sourceNode.Y - box.Height * 0.5);
        }
        result.Add(new LabelLayoutEntry(box, DefaultParameter, label, false));
        return result;
      }

      for (int i = 0; i < points.Length - 1; i++)
      {
        Point2D p1 = points[i];
        Point2D p2 = points[i + 1];

        if (p1.Equals(p2))
        {
          double dx = sourceNode.X + sourceNode.Width * 0.5 + edgeLayout.SourcePoint.X - (targetNode.X + targetNode.Width * 0.5 + edgeLayout.TargetPoint.X);
          double dy = sourceNode.Y + sourceNode.Height * 0.5 + edgeLayout.SourcePoint.Y - (targetNode.Y + targetNode.Height * 0.5 + edgeLayout.TargetPoint.Y);
          if (dx != 0.0 || dy != 0.0)
          {
            double length = Math.Sqrt(dx * dx + dy * dy);
            p2 = new Point2D(p1.X + DELTA * dx / length, p1.Y + DELTA * dy / length);
          }
          else
          {
            p2 = new Point2D(p1.X + DELTA, p1.Y);
          }
        }

        LineSegment lineSegment = new LineSegment(p1, p2);
        double angle = 2 * Math.PI - _rotation;
        if (_autoRotationEnabled)
        {
          angle = normalizeAngle(Vector2D.Angle(lineSegment.GetDirection(), XAxis) - _rotation);
        }

        // segments in the second half of the path are counted from its end
        int position = i > (points.Length - 2) / 2 ? i + 1 - points.Length : i;
        // Mode 0 puts candidates on the line. Mode 1 adds the opposite side below.
        double distance = _mode == 0 ? 0 : _distance;

        OrientedRectangle start = new OrientedRectangle(label.OrientedBox);
        start.Angle = angle;
        if (i == 0 && isNearNode(sourceNode, p1, NODE_MARGIN))
        {
          relaxLabelAtSource(start, lineSegment, sourceNode, distance);
        }
        else
        {
          relaxLabel(start, lineSegment, p1, distance);
        }
        result.Add(new LabelLayoutEntry(start, new PlacementParameter(position, 0, false), label));

        OrientedRectangle end = new OrientedRectangle(label.OrientedBox);
        end.Angle = angle;
        if (i == points.Length - 2 && isNearNode(targetNode, p2, NODE_MARGIN))
        {
          relaxLabelAtTarget(end, lineSegment, targetNode, distance);
        }
        else
        {
          relaxLabel(end, lineSegment, p2, distance);
        }
        result.Add(new LabelLayoutEntry(end, new PlacementParameter(position, 1, false), label));

        addLaterallyMovedLabelLocations(result, label, start, end, lineSegment, i, false);

        // In mode 1, candidates are created on both sides of every segment, and the second set is
        // flagged as left.
        if (_mode == 1)
        {
          OrientedRectangle otherStart = new OrientedRectangle(label.OrientedBox);
          otherStart.Angle = angle;
          if (i == 0 && isNearNode(sourceNode, p1, NODE_MARGIN))
          {
            relaxLabelAtSource(otherStart, lineSegment, sourceNode, -_distance);
          }
          else
          {
            relaxLabel(otherStart, lineSegment, p1, -_distance);
          }
          result.Add(new LabelLayoutEntry(otherStart, new PlacementParameter(position, 0, true), label));

          OrientedRectangle otherEnd = new OrientedRectangle(label.OrientedBox);
          otherEnd.Angle = angle;
          if (i == points.Length - 2 && isNearNode(targetNode, p2, NODE_MARGIN))
          {
            relaxLabelAtTarget(otherEnd, lineSegment, targetNode, -_distance);
          }
          else
          {
            relaxLabel(otherEnd, lineSegment, p2, -_distance);
          }
          result.Add(new LabelLayoutEntry(otherEnd, new PlacementParameter(position, 1, true), label));

          addLaterallyMovedLabelLocations(result, label, otherStart, otherEnd, lineSegment, position, true);
        }
      }
      return result;
    }

    /// <summary>
    /// Adds candidates between the start and the end position of a label on a segment to the
    /// given container. If there is no room for a label in between, a single candidate in the
    /// middle is added.
    /// </summary>
    /// <param name="types">The receiving collection of <see cref="LabelLayoutEntry"/> instances.</param>
    /// <param name="label">The edge label.</param>
    /// <param name="top">The label box at the start of the segment.</param>
    /// <param name="bottom">The label box at the end of the segment.</param>
    /// <param name="lineSeg">The line segment.</param>
    /// <param name="index">The segment index for the created parameters.</param>
    /// <param name="flag">The side flag for the created parameters.</param>
    private void addLaterallyMovedLabelLocations(PointPath types,
      IEdgeLabelLayout label, OrientedRectangle top,
      OrientedRectangle bottom,
      LineSegment lineSeg, int index,
      bool flag)
    {
      Point2D[] corners = OrientedRectangle.GetCorners(top);
      int np = getClosestPointIndex(corners, lineSeg);

      // The four corners are treated as a cycle, so the neighbours of corner 0 are corners 3 and
      // 1.
      Point2D previous = np > 0 ? corners[np - 1] : corners[3];
      LineSegment firstSide = new LineSegment(corners[np], previous);
      Point2D next = np < 3 ? corners[np + 1] : corners[0];
      LineSegment secondSide = new LineSegment(corners[np], next);
      Point2D[] bottomCorners = OrientedRectangle.GetCorners(bottom);

      // distance between both boxes across the first side and how many labels fit in there
      Vector2D firstDirection = firstSide.GetDirection();
      // Both rays start at the same corner. The span is the distance between the corresponding
      // corners of the start and end boxes, measured perpendicular to this side.
      Ray2D firstOrtho = new Ray2D(corners[np], Vector2D.Orthogonal(firstDirection));
      Point2D firstFrom = Ray2D.Intersect(new Ray2D(corners[np], firstDirection), firstOrtho);
      Point2D firstTo = Ray2D.Intersect(new Ray2D(bottomCorners[np], firstDirection), firstOrtho);
      double firstSpan = Point2D.Distance(firstFrom, firstTo);
      // This is how many label extents fit between the two boxes beyond the first one. For a span
      // of 100 and a side of 20: floor((100-20)/20) = 4.
      int firstCount = DoubleUtil.ToInt(Math.Floor((firstSpan - secondSide.Length()) / secondSide.Length()));

      // distance between both boxes across the second side and how many labels fit in there
      Vector2D secondDirection = secondSide.GetDirection();
      Ray2D secondOrtho = new Ray2D(corners[np], Vector2D.Orthogonal(secondDirection));
      Point2D secondFrom = Ray2D.Intersect(new Ray2D(corners[np], secondDirection), secondOrtho);
      Point2D secondTo = Ray2D.Intersect(new Ray2D(bottomCorners[np], secondDirection), secondOrtho);
      double secondSpan = Point2D.Distance(secondFrom, secondTo);
      int secondCount = DoubleUtil.ToInt(Math.Floor((secondSpan - firstSide.Length()) / firstSide.Length()));

      bool useFirst = firstCount >= secondCount;
      double span = useFirst ? firstSpan : secondSpan;
      LineSegment crossSide = useFirst ? firstSide : secondSide;
      LineSegment stepSide = useFirst ? secondSide : firstSide;
      int count = useFirst ? firstCount : secondCount;
      // An even count is raised by one so that the count is odd. The middle candidate then falls
      // halfway between the end boxes.
      if (count > 0 && count % 2 == 0)
      {
        count++;
      }

      // Since gap + side = span/(count+1), consecutive candidates are span/(count+1) apart. For a
      // span of 100 and a count of 5, that is about 16.7.
      double gap = (span - (count + 1) * stepSide.Length()) / (count + 1);
      Vector2D step = lineSeg.GetDirection();
      step.Normalize();
      Vector2D offset = stepSide.GetDirection();
      offset.Normalize();
      offset.Scale(gap + stepSide.Length());
      Point2D shifted = Vector2D.Add(top.Anchor, offset);
      Ray2D segmentRay = new Ray2D(top.Anchor, lineSeg.GetDirection());
      Ray2D shiftedRay = new Ray2D(shifted, crossSide.GetDirection());
      // The rays do not meet when they are parallel. In that case the unprojected shifted point is
      // used as the step end.
      Point2D stepEnd = Ray2D.Intersect(shiftedRay, segmentRay);
      if (stepEnd == null)
      {
        stepEnd = shifted;
      }
      step.Scale(Point2D.Distance(top.Anchor, stepEnd));

      Point2D current = top.Anchor;
      double totalDistance = Point2D.Distance(top.Anchor, bottom.Anchor);
      if (count > 0)
      {
        for (int i = 0; i < count; i++)
        {
          OrientedRectangle r = new OrientedRectangle(top);
          Point2D anchor = Vector2D.Add(current, step);
          // The offset is measured relative to the distance between the two end anchors, not the
          // segment length. That way the interpolation in GetLabelLayout reproduces this anchor.
          double offsetFactor = Point2D.Distance(top.Anchor, anchor) / totalDistance;
          r.Anchor = anchor;

          PlacementParameter parameter = new PlacementParameter(index, offsetFactor, flag);
          types.Add(new LabelLayoutEntry(r, parameter, label));
          current = anchor;
        }
      }
      else
      {
          OrientedRectangle r = new OrientedRectangle(top);
          Point2D center = Point2D.Midpoint(bottom.Center, top.Center);
          r.Center = center;

          PlacementParameter parameter = new PlacementParameter(index, 0.5, flag);
          types.Add(new LabelLayoutEntry(r, parameter, label));
      }
    }

    /// <summary>
    /// Checks whether the point lies within the node's box enlarged by the given margin.
    /// </summary>
    private static bool isNearNode(INodeLayout node, Point2D point, double margin)
    {
      // The comparisons are strict, so a point exactly on the enlarged boundary does not count as
      // near.
      return node.X - margin < point.X && node.X + node.Width + margin > point.X &&
             node.Y - margin < point.Y && node.Y + node.Height + margin > point.Y;
    }

    /// <summary>
    /// Determines the label parameter whose candidate lies closest to the given label bounds.
    /// </summary>
    /// <param name="labelBounds">The bounds of the label to determine a label parameter for.</param>
    /// <param name="edgeLayout">The layout of an edge this label belongs to.</param>
    /// <param name="sourceNode">The node layout for the source node of the edge.</param>
    /// <param name="targetNode">The node layout for the target node of the edge.</param>
    /// <returns>The parameter of the closest candidate, or the <see cref="DefaultParameter"/>
    /// if there is none.</returns>
    /// <exception cref="T:System.ArgumentException">Thrown if the label bounds are invalid.</exception>
    public virtual object GetParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceNode, INodeLayout targetNode)
    {
      // Invalid bounds are rejected before any candidates are built.
      if (EdgePathHelper.IsInvalid(labelBounds))
        throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
      SimpleLabel label = new SimpleLabel();
      label.OrientedBox = labelBounds;
      PointPath candidates = CreateCandidates(label, edgeLayout, sourceNode, targetNode);
      if (candidates.Empty)
        return DefaultParameter;
      // The match is made by the label center alone, so the box angle and size do not influence
      // which parameter is chosen.
      LabelLayoutMatch candidate = LabelLayoutLookup.FindClosest(candidates, labelBounds.Center);
      if (candidate == null)
        return DefaultParameter;
      return candidate.Parameter;
    }

    /// <summary>
    /// Moves a negative angle once by 2*PI and reduces an angle greater than 2*PI to the
    /// interval 0 .. 2*PI.
    /// </summary>
    private static double normalizeAngle(double angle)
    {
      // Only one full turn is added. Any angle below -2*PI therefore stays negative.
      if (angle < 0.0)
      {
        angle += 2 * System.Math.PI;
      }
      while (angle > 2 * System.Math.PI)
      {
        angle -= 2 * System.Math.PI;
      }
      return angle;
    }

    /// <summary>
    /// Returns the direction class of the segment according to its angle to the x-axis.
    /// </summary>
    private static sbyte getQuadrant(LineSegment segment)
    {
      double alpha = Vector2D.Angle(segment.GetDirection(), XAxis);
      // The direction classes split the full circle into four quarters centered on the axes. For
      // example, [PI/4, 3*PI/4) is VERTICAL_FORWARD, and everything not matched falls into
      // HORIZONTAL_FORWARD.
      if ((alpha >= System.Math.PI / 4) && (alpha < 3 * System.Math.PI / 4))
        return VERTICAL_FORWARD;
      if ((alpha >= 3 * System.Math.PI / 4) && (alpha < 5 * System.Math.PI / 4))
        return HORIZONTAL_BACKWARD;
      if ((alpha >= 5 * System.Math.PI / 4) && (alpha < 7 * System.Math.PI / 4))
        return VERTICAL_BACKWARD;
      return HORIZONTAL_FORWARD;
    }

    /// <summary>
    /// Returns the neighbouring direction class of the segment that is tried when the
    /// first placement lies too close to or too far from the node.
    /// </summary>
    private static sbyte getAlternativeQuadrant(LineSegment segment)
    {
      double alpha = Vector2D.Angle(segment.GetDirection(), XAxis);
      // The alternative is the class on the neighbouring axis closest to the actual angle. For
      // example, an angle of PI/3 lies in the vertical class but nearer to forward horizontal.
      if ((alpha >= System.Math.PI / 4) && (alpha < 3 * System.Math.PI / 4))
        return alpha <= System.Math.PI / 2 ? HORIZONTAL_FORWARD : HORIZONTAL_BACKWARD;
      if ((alpha >= 3 * System.Math.PI / 4) && (alpha < 5 * System.Math.PI / 4))
        return alpha <= System.Math.PI ? VERTICAL_FORWARD : VERTICAL_BACKWARD;
      if ((alpha >= 5 * System.Math.PI / 4) && (alpha < 7 * System.Math.PI / 4))
        return alpha <= 3 * System.Math.PI / 2 ? HORIZONTAL_BACKWARD : HORIZONTAL_FORWARD;
      return alpha <= System.Math.PI ? VERTICAL_FORWARD : VERTICAL_BACKWARD;
    }

    /// <summary>
    /// Places the given label box at the given point of the segment, or beside the segment
    /// at the given distance.
    /// </summary>
    /// <param name="box">The label box to place.</param>
    /// <param name="segment">The edge segment.</param>
    /// <param name="point">The point on the segment.</param>
    /// <param name="distance">The distance from the label box to the edge segment; the sign selects the side.</param>
    private void relaxLabel(OrientedRectangle box, LineSegment segment, Point2D point, double distance)
    {
      if (_mode == 0)
      {
        box.SetCenter(point.X, point.Y);
        return;
      }
      Vector2D direction = Vector2D.Orthogonal(segment.GetDirection());
      if (_distanceRelativeToEdge)
      {
        // The sign of the distance selects the side. A negative zero also counts as negative, so a
        // zero distance still picks a side.
        if (isNegative(distance))
        {
          direction = new Vector2D(-direction.X, -direction.Y);
        }
      }
      else
      {
        double alpha = Vector2D.Angle(XAxis, direction);
        // An angle of exactly 2*PI is treated as 0, so that it lands in the lower half-plane test
        // below.
        if (alpha == 2 * System.Math.PI) alpha = 0;
        // If the side is not relative to the edge, the side is chosen relative to the x-axis. The
        // direction is flipped so that a positive distance always points to the same half-plane,
        // whichever way the segment runs.
        if ((alpha >= System.Math.PI && isNegative(distance)) || (alpha < System.Math.PI && isPositive(distance)))
        {
          direction = new Vector2D(-direction.X, -direction.Y);
        }
      }
      // The box is first pushed far enough out (distance + width + height) that no corner can
      // touch the line through the segment. The next steps then pull it back.
      direction.Scale(System.Math.Abs(distance) + box.Width + box.Height);
      Point2D cur_pos = Vector2D.Add(point, direction);
      box.SetCenter(cur_pos.X, cur_pos.Y);

      Point2D[] boundary = OrientedRectangle.GetCorners(box);
      double minDist = System.Double.MaxValue;
      for (int i = 0; i < boundary.Length; i++)
      {
        minDist = System.Math.Min(minDist, getDistanceToLine(segment, boundary[i]));
      }
      Vector2D back = new Vector2D(-direction.X, -direction.Y);
      back.Normalize();
      // The box is moved back until its nearest corner lies exactly |distance| from the line. For
      // example, if the nearest corner is at 30 and the distance is 5, the box moves back by 25.
      back.Scale(minDist - System.Math.Abs(distance));
      cur_pos = Vector2D.Add(cur_pos, back);
      box.SetCenter(cur_pos.X, cur_pos.Y);
    }

    /// <summary>
    /// Places the given label box at the end of the segment next to the target node.
    /// </summary>
    private void relaxLabelAtTarget(OrientedRectangle box, LineSegment segment, INodeLayout node, double distance)
    {
      relaxLabelAtNode(box, segment.SecondEndPoint, segment.FirstEndPoint, node, false, distance);
    }

    /// <summary>
    /// Places the given label box at the start of the segment next to the source node.
    /// </summary>
    private void relaxLabelAtSource(OrientedRectangle box, LineSegment segment, INodeLayout node, double distance)
    {
      relaxLabelAtNode(box, segment.FirstEndPoint, segment.SecondEndPoint, node, true, distance);
    }

    /// <summary>
    /// Places the given label box on the segment next to the given node. If the segment is
    /// slanted and the label ends up too close to or too far from the node, the neighbouring
    /// direction class is tried as well and kept if it is better.
    /// </summary>
    /// <param name="box">The label box to place.</param>
    /// <param name="start">The start point of the segment.</param>
    /// <param name="end">The end point of the segment.</param>
    /// <param name="node">The node at the start point.</param>
    /// <param name="atSource">Whether the node is the source node.</param>
    /// <param name="distance">The distance from the label box to the edge segment.</param>
    private void relaxLabelAtNode(OrientedRectangle box, Point2D start, Point2D end, INodeLayout node, bool atSource, double distance)
    {
      RectD nodeBB = new RectD(node.X, node.Y, node.Width, node.Height);
      LineSegment ls = new LineSegment(start, end);
      sbyte shift = getQuadrant(ls);
      Point2D cur_pos = relaxLabelHelper(shift, ls, box, node, atSource, distance);
      box.Anchor = cur_pos;
      double nodeDistance = BoxDistance.Compute(nodeBB, box);
      RectD bounds = box.BoundingBox;

      bool tryAlternative = false;
      // Only slanted segments qualify, meaning both dx and dy exceed DELTA. The label must also
      // have ended up closer than 2.5 or farther than 6.0 from the node.
      if (Math.Abs(start.X - end.X) > DELTA && Math.Abs(start.Y - end.Y) > DELTA &&
          (nodeDistance < 2.5 || nodeDistance > 6.0))
      {
        // The alternative is tried only when the segment end lies clearly left or right of the
        // node, by more than the margin plus half the label width.
        if ((shift == VERTICAL_FORWARD || shift == VERTICAL_BACKWARD) &&
            (end.X < nodeBB.X - NODE_MARGIN - bounds.Width * 0.5 ||
             end.X > nodeBB.X + nodeBB.Width + NODE_MARGIN + bounds.Width * 0.5))
        {
          tryAlternative = true;
        }
        else if (shift == HORIZONTAL_BACKWARD || shift == HORIZONTAL_FORWARD)
        {
          tryAlternative = end.Y < nodeBB.Y - NODE_MARGIN - bounds.Height * 0.5 ||
                           end.Y > nodeBB.Y + nodeBB.Height + NODE_MARGIN + bounds.Height * 0.5;
        }
      }

      if (tryAlternative)
      {
        box.Anchor = relaxLabelHelper(getAlternativeQuadrant(ls), ls, box, node, atSource, distance);
        double alternativeDistance = BoxDistance.Compute(nodeBB, box);
        // The first placement is restored if the alternative comes too close to the node. It is
        // also restored if the alternative is farther away while the first placement was not too
        // close.
        if (alternativeDistance < 2.5 || (alternativeDistance > nodeDistance && nodeDistance > 2.5))
        {
          box.Anchor = cur_pos;
        }
      }
    }

    /// <summary>
    /// Helping method for the placement next to a node. Computes the anchor of the label box
    /// beside the node, aligned to the segment.
    /// </summary>
    /// <param name="quadrant">The direction class of the segment.</param>
    /// <param name="segment">The edge segment.</param>
    /// <param name="box">The label box.</param>
    /// <param name="node">The node at the start of the segment.</param>
    /// <param name="atSource">Whether the node is the source node.</param>
    /// <param name="distance">The distance from the label box to the edge segment.</param>
    private Point2D relaxLabelHelper(sbyte quadrant, LineSegment segment, OrientedRectangle box, INodeLayout node, bool atSource, double distance)
    {
      bool center = LabelPlacementMode.Center == Mode;
      OrientedRectangle move = new OrientedRectangle(box);
      Point2D first_p = segment.FirstEndPoint;
      Point2D second_p = segment.SecondEndPoint;
      Ray2D segmentRay = segment.ToRay();
      double alpha = Vector2D.Angle(segment.GetDirection(), XAxis);
      RectD bb = move.BoundingBox;
      switch (quadrant)
      {
        case VERTICAL_FORWARD:
          {
              bool leftSide;
              if (_distanceRelativeToEdge)
                  leftSide = atSource ? isNegative(distance) : isPositive(distance);
              else
                  leftSide = (isPositive(distance) && alpha <= Math.PI / 2) || (isNegative(distance) && alpha > Math.PI / 2);

              // The label is kept above the node by the margin plus half its height, but is never
              // placed beyond the segment end.
              double y = Math.Max(node.Y - NODE_MARGIN - bb.Height * 0.5, second_p.Y);
              double x = leftSide ? Math.Min(first_p.X, second_p.X) - bb.Width : Math.Max(first_p.X, second_p.X) + bb.Width;
              move.SetCenter(x, y);

              // In center mode, the label center is slid onto the segment. Otherwise the corner
              // nearest the segment is slid onto it, and the box is then moved off by the
              // distance.
              Point2D reference = center ? move.Center : getClosestPoint(OrientedRectangle.GetCorners(move), segment);
              // The reference point is moved horizontally onto the line through the segment. The
              // later shift along the same axis sets the gap.
              Point2D onSegment = Ray2D.Intersect(segmentRay, new Ray2D(reference, new Vector2D(1, 0)));
              move.MoveBy(onSegment.X - reference.X, 0);
              if (center)
                  break;

              // The shift along the x-axis is scaled so that the perpendicular gap to the segment
              // equals |distance|.
              double shift = getAxisDistance(segment, new Vector2D(1, 0), Math.Abs(distance));
              move.MoveBy(leftSide ? -shift : shift, 0);
              break;
          }
        case VERTICAL_BACKWARD:
          {
              bool leftSide;
              if (_distanceRelativeToEdge)
                  leftSide = atSource ? isPositive(distance) : isNegative(distance);
              else
                  leftSide = (isPositive(distance) && alpha <= 3 * Math.PI / 2) || (isNegative(distance) && alpha > 3 * Math.PI / 2);

              // This mirrors the forward case for upward segments: the label stays below the node
              // and not beyond the segment end.
              double y = Math.Min(node.Y + node.Height + NODE_MARGIN + bb.Height * 0.5, second_p.Y);
              double x = leftSide ? Math.Min(first_p.X, second_p.X) - bb.Width : Math.Max(first_p.X, second_p.X) + bb.Width;
              move.SetCenter(x, y);

              Point2D reference = center ? move.Center : getClosestPoint(OrientedRectangle.GetCorners(move), segment);
              Point2D onSegment = Ray2D.Intersect(segmentRay, new Ray2D(reference, new Vector2D(1, 0)));
              move.MoveBy(onSegment.X - reference.X, 0);
              if (center)
                  break;

              double shift = getAxisDistance(segment, new Vector2D(1, 0), Math.Abs(distance));
              move.MoveBy(leftSide ? shift : -shift, 0);
              break;
          }
        case HORIZONTAL_BACKWARD:
          {
              bool lowerSide;
              if (_distanceRelativeToEdge)
                  lowerSide = atSource ? isNegative(distance) : isPositive(distance);
              else
                  lowerSide = isNegative(distance);

              // For horizontal classes the clamp applies to x. The label stays beside the node and
              // not beyond the segment end.
              double x = Math.Max(node.X - NODE_MARGIN - bb.Width * 0.5, second_p.X);
              double y = lowerSide ? Math.Max(first_p.Y, second_p.Y) + bb.Height : Math.Min(first_p.Y, second_p.Y) - bb.Height;
              move.SetCenter(x, y);

              Point2D reference = center ? move.Center : getClosestPoint(OrientedRectangle.GetCorners(move), segment);
              Point2D onSegment = Ray2D.Intersect(segmentRay, new Ray2D(reference, new Vector2D(0, 1)));
              move.MoveBy(0, onSegment.Y - reference.Y);
              if (center)
                  break;

              double shift = getAxisDistance(segment, new Vector2D(0, 1), Math.Abs(distance));
              move.MoveBy(0, lowerSide ? -shift : shift);
              break;
          }
        case HORIZONTAL_FORWARD:
          {
              bool lowerSide;
              if (_distanceRelativeToEdge)
                  lowerSide = atSource ? isPositive(distance) : isNegative(distance);
              else
                  lowerSide = isNegative(distance);

              double x = Math.Min(node.X + node.Width + NODE_MARGIN + bb.Width * 0.5, second_p.X);
              double y = lowerSide ? Math.Max(first_p.Y, second_p.Y) + bb.Height : Math.Min(first_p.Y, second_p.Y) - bb.Height;
              move.SetCenter(x, y);

              Point2D reference = center ? move.Center : getClosestPoint(OrientedRectangle.GetCorners(move), segment);
              Point2D onSegment = Ray2D.Intersect(segmentRay, new Ray2D(reference, new Vector2D(0, 1)));
              move.MoveBy(0, onSegment.Y - reference.Y);
              if (center)
                  break;

              double shift = getAxisDistance(segment, new Vector2D(0, 1), Math.Abs(distance));
              move.MoveBy(0, lowerSide ? shift : -shift);
              break;
          }
      }

      // if the label moved beyond the middle of the segment, place it at the middle instead
      if (Point2D.Distance(move.Center, first_p) > Point2D.Distance(move.Center, second_p))
      {
        Point2D middle = new Point2D((first_p.X + second_p.X) / 2, (first_p.Y + second_p.Y) / 2);
        if (atSource)
        {
          relaxLabel(move, segment, middle, distance);
        }
        else
        {
          // At the target, the segment is reversed so that the sign of the distance selects the
          // same side as the node-based placement.
          LineSegment reversed = new LineSegment(segment.SecondEndPoint, segment.FirstEndPoint);
          relaxLabel(move, reversed, middle, distance);
        }
      }
      return move.Anchor;
    }

    /// <summary>
    /// Check whether the given value is greater than 0 or a positive zero.
    /// </summary>
    private static bool isPositive(double value)
    {
      if (value > 0.0)
        return true;
      if (value != 0.0)
        return false;
      return DoubleUtil.DoubleToLongBits(value) == 0;
    }

    /// <summary>
    /// Check whether the given value is less than 0 or a negative zero.
    /// </summary>
    private static bool isNegative(double value)
    {
      if (value < 0.0)
        return true;
      if (value != 0.0)
        return false;
      // A negative zero has its sign bit set, so its bit pattern is a negative long. A positive
      // zero is exactly 0.
      return DoubleUtil.DoubleToLongBits(value) < 0;
    }

    /// <summary>
    /// Calculates how far a label has to be moved along the given axis to get the given
    /// distance to the segment.
    /// </summary>
    private static double getAxisDistance(LineSegment segment, Vector2D axis, double distance)
    {
      double angle = Vector2D.Angle(segment.GetDirection(), axis);
      // For an exactly perpendicular axis, the distance is returned directly rather than divided
      // by a sine of nearly 1.
      if (angle == Math.PI / 2)
          return distance;
      if (angle > (Math.PI / 2.0))
        angle = Math.PI - angle;
      // For a segment at 45 degrees to the axis, a distance of 5 requires 5 / sin(PI/4), which is
      // about 7.07, along the axis.
      return distance / System.Math.Sin(angle);
    }

    /// <summary>
    /// Find the point of the given list whose distance to the given straight-line edge is minimal.
    /// </summary>
    /// <param name="points">An array of rectangle corners</param>
    /// <param name="segment">An edge</param>
    /// <returns></returns>
    private static Point2D getClosestPoint(Point2D[] points, LineSegment segment)
    {
      return points[getClosestPointIndex(points, segment)];
    }

    /// <summary>
    /// Find the index of the point of the given list whose distance to the given straight-line edge is minimal.
    /// </summary>
    /// <param name="points">An array of rectangle corners</param>
    /// <param name="segment">An edge</param>
    /// <returns></returns>
    private static int getClosestPointIndex(Point2D[] points, LineSegment segment)
    {
      double minDist = System.Double.MaxValue;
      // The index stays -1 only if no point has a finite distance smaller than MaxValue.
      int currentIdx = -1;
      for (int i = 0; i < points.Length; ++i)
      {
        double cur = getDistanceToLine(segment, points[i]);
        if (cur < minDist)
        {
          currentIdx = i;
          minDist =  cur;
        }
      }
      return currentIdx;
    }

    /// <summary>
    /// Calculate the distance from a point to the line through the given segment.
    /// </summary>
    /// <param name="segment">The straight-line edge</param>
    /// <param name="point">The point</param>
    /// <returns></returns>
    private static double getDistanceToLine(LineSegment segment, Point2D point)
    {
      Point2D s;
      Point2D e;

      s = segment.FirstEndPoint;
      e = segment.SecondEndPoint;

      double aDx = e.X - s.X;
      double aDy = e.Y - s.Y;

      double bDx = point.X - s.X;
      double bDy = point.Y - s.Y;

      double temp = bDx*aDx + bDy*aDy;
      // This is the squared length of the projection of the point onto the segment's direction. By
      // Pythagoras, the squared perpendicular distance is the remainder.
      double lenSq = temp*temp/((aDx*aDx + aDy*aDy));
      double closestSq = bDx*bDx + bDy*bDy - lenSq;
      // Rounding can make the difference slightly negative for points on the line, so it is
      // clamped before the square root.
      if (closestSq < 0) closestSq = 0;

      return System.Math.Sqrt(closestSq);
    }
  }
}
