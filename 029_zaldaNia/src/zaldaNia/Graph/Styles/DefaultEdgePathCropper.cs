/*
 * Shortens an edge's drawn path so that it starts and ends where it leaves its source and target
 * nodes, or the port geometry. It then trims a further length for the arrow and any extra crop
 * length. CropEdgePath is the entry point: it finds where the path leaves the node, using the
 * node's shape geometry or its layout rectangle, and then passes the shortened path to
 * CropEdgePathAtArrow. When the whole path lies inside the node, HandleEmptyPath decides between
 * port cropping and an empty path. The source end is walked forward from the first point and the
 * target end backward from the last point. Cubic segments are split with SplitAtOutline or
 * CropCubic, and straight segments are cut at an intersection point.
 */
using System.Linq;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Crops edge paths at the outlines of their source and target nodes, at port geometries and at arrows.
  /// </summary>
  public class DefaultEdgePathCropper : IEdgePathCropper
  {
    /// <summary>
    /// Plain backing fields for the two settings, read on every call, so a change affects later
    /// crops of this instance only.
    /// </summary>
    private double extraCropLength;
    private bool cropAtPort;

    /// <summary>
    /// Gets or sets an additional length that is cropped from the path ends.
    /// </summary>
    public double ExtraCropLength
    {
      get => extraCropLength;
      set => extraCropLength = value;
    }

    /// <summary>
    /// Gets or sets whether the path is cropped at the port geometry instead of the node outline.
    /// </summary>
    public bool CropAtPort
    {
      get => cropAtPort;
      set => cropAtPort = value;
    }

    /// <summary>
    /// A shared instance that uses the default settings.
    /// </summary>
    public static readonly IEdgePathCropper Instance = new ImmutableEdgePathCropper();

    /// <summary>
    /// Eight unit-scale corner points that CreateCircle scales by a radius and moves to a center,
    /// giving a polygon for FindCubicIntersection to test against.
    /// </summary>
    private static readonly PointD[] UnitOctagon =
    {
      new PointD(1d, 0d),
      new PointD(0.70711, -0.70711),
      new PointD(0d, -1d),
      new PointD(-0.70711, -0.70711),
      new PointD(-1d, 0d),
      new PointD(-0.70711, 0.70711),
      new PointD(0d, 1d),
      new PointD(0.70711, 0.70711)
    };

    /// <summary>
    /// Crops the given path at the source or target end by the length needed for the arrow.
    /// </summary>
    public virtual GeneralPath CropEdgePathAtArrow(bool atSource, IArrow arrow, GeneralPath path)
    {
      // The negated comparison also returns early when the length is NaN, not just when it is zero
      // or negative.
      double cropLength = GetCropLength(arrow, atSource);
      if (!(cropLength > 0d))
      {
        return path;
      }

      if (atSource)
      {
        var cursor = path.CreateCursor();
        var coordinates = new double[6];
        // The source side needs a path that opens with a MoveTo; otherwise the path is returned
        // unchanged.
        if (!cursor.MoveNext() || cursor.GetCurrentEndPoint(coordinates) != PathType.MoveTo)
        {
          return path;
        }

        double lastX = coordinates[0];
        double lastY = coordinates[1];
        // Only straight segments add to this running distance; a cubic that doesn't meet the
        // circle just moves the reference point on.
        double distance = 0d;
        while (cursor.MoveNext())
        {
          if (cursor.GetCurrentEndPoint(coordinates) == PathType.CubicTo)
          {
            // The cubic is cut where it crosses a polygon of radius cropLength around its own
            // start point, keeping the part beyond it.
            var circle = CreateCircle(cropLength, lastX, lastY);
            var result = new GeneralPath(path.Count + 1);
            cursor.GetCurrent(coordinates);
            var split = SplitAtOutline(circle, new PointD(lastX, lastY),
              new PointD(coordinates[0], coordinates[1]),
              new PointD(coordinates[2], coordinates[3]),
              new PointD(coordinates[4], coordinates[5]), false);
            if (split == null)
            {
              lastX = coordinates[4];
              lastY = coordinates[5];
              continue;
            }

            result.MoveTo(split[0]);
            result.CubicTo(split[1], split[2], split[3]);
            // Segments after the split cubic are copied unchanged behind the new first cubic.
            if (path.Count > cursor.Index + 1)
            {
              result.Append(path, cursor.Index + 1, path.Count, false);
            }
            return result;
          }

          double x = coordinates[0];
          double y = coordinates[1];
          double dx = x - lastX;
          double dy = y - lastY;
          double length = System.Math.Sqrt(dx * dx + dy * dy);
          // Example: with cropLength 10 and straight segments of length 4 and 8, the first gives
          // 4, not over 10, so distance becomes 4. The second gives 12 > 10, so remaining is 6 and
          // the new start lies 6 units along the second segment. The test is strict, so a total of
          // exactly 10 carries on to the next segment with remaining 0.
          if (distance + length > cropLength)
          {
            path.TruncateBefore(cursor);
            double remaining = cropLength - distance;
            var cropped = new GeneralPath(path.Count + 1);
            // The new start point is placed, then the rest of the path is appended after it.
            cropped.MoveTo(lastX + remaining * dx / length, lastY + remaining * dy / length);
            cropped.Append(path, true);
            return cropped;
          }

          distance += length;
          lastX = x;
          lastY = y;
        }
        return path;
      }
      else
      {
        // The target side edits the path in place and walks back from its last element, which must
        // be a LineTo or CubicTo.
        var cursor = path.CreateCursor();
        var endPoint = new double[6];
        var segment = new double[6];
        if (!cursor.ToLast())
        {
          return path;
        }

        // type and segment always describe the segment that ends at lastX/lastY; after
        // MovePrevious the end point read is that segment's start.
        var type = cursor.GetCurrentEndPoint(endPoint);
        cursor.GetCurrent(segment);
        if (type != PathType.LineTo && type != PathType.CubicTo)
        {
          return path;
        }

        double lastX = endPoint[0];
        double lastY = endPoint[1];
        double distance = 0d;
        while (cursor.MovePrevious())
        {
          cursor.GetCurrentEndPoint(endPoint);
          if (type != PathType.CubicTo)
          {
            double x = endPoint[0];
            double y = endPoint[1];
            double dx = x - lastX;
            double dy = y - lastY;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (distance + length > cropLength)
            {
              // Keeps the path up to the cursor, then ends it at the point that lies remaining
              // units back from lastX toward the earlier point.
              path.Truncate(cursor);
              double remaining = cropLength - distance;
              path.LineTo(lastX + remaining * dx / length, lastY + remaining * dy / length);
              return path;
            }

            distance += length;
            lastX = x;
            lastY = y;
          }
          else
          {
            // Splits from the end so that the part of the cubic outside the circle around its end
            // point is kept.
            var split = SplitAtOutline(CreateCircle(cropLength, lastX, lastY),
              new PointD(endPoint[0], endPoint[1]),
              new PointD(segment[0], segment[1]),
              new PointD(segment[2], segment[3]),
              new PointD(segment[4], segment[5]), true);
            if (split != null)
            {
              path.Truncate(cursor);
              path.CubicTo(split[1], split[2], split[3]);
              return path;
            }

            lastX = endPoint[0];
            lastY = endPoint[1];
          }
          // Loads the segment ending at the new reference point for the next iteration.
          type = cursor.GetCurrent(segment);
        }
        return path;
      }
    }

    /// <summary>
    /// Creates a closed octagon that approximates a circle with the given radius around the given center.
    /// </summary>
    private static GeneralPath CreateCircle(double radius, double centerX, double centerY)
    {
      var circle = new GeneralPath(8);
      var first = true;
      var center = new PointD(centerX, centerY);
      // Each unit point is scaled by the radius and shifted to the center; the first opens the
      // figure and Close joins the last back to it.
      foreach (var point in UnitOctagon.Select(p => radius * p + center))
      {
        if (first)
        {
          circle.MoveTo(point);
          first = false;
        }
        else
        {
          circle.LineTo(point);
        }
      }
      circle.Close();
      return circle;
    }

    /// <summary>
    /// Crops the path of the edge at the outline of the source or target node.
    /// </summary>
    public virtual GeneralPath CropEdgePath(IEdge edge, bool atSource, IArrow arrow, GeneralPath path)
    {
      // With CropAtPort set, node outlines are ignored entirely and only the port geometry and
      // arrow apply.
      if (CropAtPort)
      {
        return CropEdgePathAtPortGeometry(edge, atSource, arrow, path);
      }

      if (atSource)
      {
        var node = edge.GetSourceNode();
        // Without a source node, only an edge-owned port still gets the arrow crop; any other path
        // is returned unchanged.
        if (node == null)
        {
          if (edge.SourcePort.Owner is IEdge)
          {
            path = CropEdgePathAtArrow(true, arrow, path);
          }
          return path;
        }

        var geometry = GetNodeGeometry(node);
        var cursor = path.CreateCursor();
        var coordinates = new double[6];
        if (!cursor.MoveNext() || cursor.GetCurrentEndPoint(coordinates) != PathType.MoveTo)
        {
          return path;
        }

        var inner = new PointD(coordinates[0], coordinates[1]);
        // A path that already starts outside the node gets no outline crop, only the arrow crop.
        if (!IsInside(inner, node, geometry, edge))
        {
          return CropEdgePathAtArrow(true, arrow, path);
        }

        var cropped = false;
        while (cursor.MoveNext())
        {
          var type = cursor.GetCurrentEndPoint(coordinates);
          double x = coordinates[0];
          double y = coordinates[1];
          var outer = new PointD(x, y);
          if (type == PathType.CubicTo)
          {
            cursor.GetCurrent(coordinates);
            var control1 = new PointD(coordinates[0], coordinates[1]);
            var control2 = new PointD(coordinates[2], coordinates[3]);
            var end = new PointD(coordinates[4], coordinates[5]);
            // A cubic needs splitting when its end or either control point lies outside the node,
            // since then the curve may leave the node.
            cropped = !IsInside(outer, node, geometry, edge)
                      || !IsInside(control1, node, geometry, edge)
                      || !IsInside(control2, node, geometry, edge);
            if (cropped)
            {
              var split = CropCubic(node, edge, geometry, inner, control1, control2, end, atSource);
              // If no crossing was found but the cubic ends outside, the whole cubic is kept as
              // the new first segment.
              if (split == null && !IsInside(outer, node, geometry, edge))
              {
                split = new[] { inner, control1, control2, end };
              }
              if (split != null)
              {
                var result = new GeneralPath(path.Count + 1);
                result.MoveTo(split[0]);
                result.CubicTo(split[1], split[2], split[3]);
                if (path.Count > cursor.Index + 1)
                {
                  result.Append(path, cursor.Index + 1, path.Count, false);
                }
                path = result;
                break;
              }
            }
          }

          // Straight segments, and cubics left unsplit whose end is inside, reach this test;
          // points inside advance inner so the next segment is measured from there.
          if (IsInside(outer, node, geometry, edge))
          {
            inner = outer;
            continue;
          }

          path.TruncateBefore(cursor);
          var intersection = GetIntersection(node, geometry, edge, inner, outer);
          var start = new GeneralPath(path.Count + 1);
          if (intersection.HasValue)
          {
            start.MoveTo(intersection.Value);
          }
          else
          {
            // Without an intersection, the midpoint decides: if it is inside, the path starts at
            // the outer point, otherwise at the inner one.
            var middle = new PointD(0.5 * (inner.X + outer.X), 0.5 * (inner.Y + outer.Y));
            if (IsInside(middle, node, geometry, edge))
            {
              start.MoveTo(x, y);
            }
            else
            {
              start.MoveTo(inner);
            }
          }
          start.Append(path, true);
          path = start;
          cropped = true;
          break;
        }

        // A path that never left the node goes to HandleEmptyPath instead of the arrow crop.
        return cropped
          ? CropEdgePathAtArrow(true, arrow, path)
          : HandleEmptyPath(edge, atSource, arrow, path);
      }
      else
      {
        var node = edge.GetTargetNode();
        if (node == null)
        {
          if (edge.TargetPort.Owner is IEdge)
          {
            path = CropEdgePathAtArrow(false, arrow, path);
          }
          return path;
        }

        var geometry = GetNodeGeometry(node);
        var cursor = path.CreateCursor();
        var endPoint = new double[6];
        var segment = new double[6];
        if (!cursor.ToLast())
        {
          return path;
        }

        // Mirrors the source branch from the last element backward, editing the path in place.
        var type = cursor.GetCurrentEndPoint(endPoint);
        cursor.GetCurrent(segment);
        if (type != PathType.LineTo && type != PathType.CubicTo)
        {
          return path;
        }

        var inner = new PointD(endPoint[0], endPoint[1]);
        if (!IsInside(inner, node, geometry, edge))
        {
          return CropEdgePathAtArrow(false, arrow, path);
        }

        var cropped = false;
        while (cursor.MovePrevious())
        {
          cursor.GetCurrentEndPoint(endPoint);
          double x = endPoint[0];
          double y = endPoint[1];
          var outer = new PointD(x, y);
          if (type == PathType.CubicTo)
          {
            var control1 = new PointD(segment[0], segment[1]);
            var control2 = new PointD(segment[2], segment[3]);
            var end = new PointD(segment[4], segment[5]);
            cropped = !IsInside(outer, node, geometry, edge)
                      || !IsInside(control1, node, geometry, edge)
                      || !IsInside(control2, node, geometry, edge);
            if (cropped)
            {
              // The path is cut back to the cubic's start before the split or original cubic is
              // appended again.
              path.Truncate(cursor);
              // Passes the cubic's start as start and atSource false, so CropCubic splits from the
              // end and returns the outer part.
              var split = CropCubic(node, edge, geometry, outer, control1, control2, end, atSource);
              if (split != null)
              {
                path.CubicTo(split[1], split[2], split[3]);
                break;
              }
              if (!IsInside(outer, node, geometry, edge))
              {
                path.CubicTo(control1, control2, end);
                break;
              }
            }
          }

          // Reading the earlier segment here keeps type and segment aligned with the new inner
          // point.
          if (IsInside(outer, node, geometry, edge))
          {
            type = cursor.GetCurrent(segment);
            inner = outer;
            continue;
          }

          // Removes the segment that crosses the outline and ends the path at the crossing point
          // instead.
          path.Truncate(cursor);
          var intersection = GetIntersection(node, geometry, edge, inner, outer);
          if (intersection.HasValue)
          {
            path.LineTo(intersection.Value);
          }
          else
          {
            var middle = new PointD(0.5 * (inner.X + outer.X), 0.5 * (inner.Y + outer.Y));
            if (IsInside(middle, node, geometry, edge))
            {
              path.LineTo(x, y);
            }
            else
            {
              path.LineTo(inner);
            }
          }
          cropped = true;
          break;
        }

        return cropped
          ? CropEdgePathAtArrow(false, arrow, path)
          : HandleEmptyPath(edge, atSource, arrow, path);
      }
    }

    /// <summary>
    /// Handles a path that lies completely inside the node it is cropped at.
    /// </summary>
    protected virtual GeneralPath HandleEmptyPath(IEdge edge, bool atSource, IArrow arrow, GeneralPath path)
    {
      // The graph comes from the source port's lookup; without it, or if either node isn't in that
      // graph, the path is cleared.
      var provider = edge.SourcePort.Lookup<IGraphProvider>();
      if (provider != null
          && provider.Graph.Contains(edge.GetSourceNode())
          && provider.Graph.Contains(edge.GetTargetNode()))
      {
        if (atSource)
        {
          // Calls IsDescendant with the other end's node first; if it reports true, the port
          // geometry decides the crop instead of the node outline.
          if (provider.Graph.GetGroupingSupport().IsDescendant(edge.GetTargetNode(), edge.GetSourceNode()))
          {
            return CropEdgePathAtPortGeometry(edge, atSource, arrow, path);
          }
        }
        else if (provider.Graph.GetGroupingSupport().IsDescendant(edge.GetSourceNode(), edge.GetTargetNode()))
        {
          return CropEdgePathAtPortGeometry(edge, atSource, arrow, path);
        }
      }
      // Otherwise the path is emptied in place, so nothing of the edge is drawn at this end.
      path.Clear();
      return path;
    }

    /// <summary>
    /// Gets the length to crop for the given arrow.
    /// </summary>
    protected virtual double GetCropLength(IArrow arrow, bool atSource)
    {
      // Example: ExtraCropLength 2 with an arrow of Length 8 and CropLength 1 gives 11; without an
      // arrow, only 2.
      if (arrow == null)
      {
        return ExtraCropLength;
      }
      return ExtraCropLength + arrow.Length + arrow.CropLength;
    }

    /// <summary>
    /// Calculates the intersection of the line between the inner and the outer point with the node's outline.
    /// </summary>
    protected virtual PointD? GetIntersection(INode node, IShapeGeometry nodeShapeGeometry, IEdge edge, PointD inner, PointD outer)
    {
      // A shape geometry answers directly; the rest bisects against the layout rectangle.
      if (nodeShapeGeometry != null)
      {
        return nodeShapeGeometry.GetIntersection(inner, outer);
      }

      // Both points inside returns outer and both outside returns inner, so bisection only runs
      // when exactly one is inside.
      if (IsInside(inner, node, null, edge))
      {
        if (IsInside(outer, node, null, edge))
        {
          return outer;
        }
      }
      else if (!IsInside(outer, node, null, edge))
      {
        return inner;
      }

      double distance = (outer - inner).VectorLength;
      // Non-finite coordinates would never shrink the distance, so inner is returned at once.
      if (double.IsNaN(distance) || double.IsInfinity(distance))
      {
        return inner;
      }

      double stepX = (outer.X - inner.X) / 2d;
      double stepY = (outer.Y - inner.Y) / 2d;
      double x = inner.X + stepX;
      double y = inner.Y + stepY;
      // Each pass halves the step and moves toward outer when inside, toward inner when outside.
      // Example: inner (0,0), outer (8,0) and a box ending at x=5.3 probe 4, 6, 5, 5.5, 5.25,
      // 5.375 and 5.3125, then return (5.28125, 0).
      while (distance > 0.1)
      {
        distance /= 2d;
        stepX /= 2d;
        stepY /= 2d;
        if (IsInside(new PointD(x, y), node, null, edge))
        {
          x += stepX;
          y += stepY;
        }
        else
        {
          x -= stepX;
          y -= stepY;
        }
      }
      return new PointD(x, y);
    }

    /// <summary>
    /// Splits the cubic segment where it leaves the node and returns the part outside the node.
    /// </summary>
    private PointD[] CropCubic(INode node, IEdge edge, IShapeGeometry geometry,
      PointD start, PointD control1, PointD control2, PointD end, bool atSource)
    {
      if (geometry != null)
      {
        // With an outline available, the cubic is split where it meets the flattened outline, from
        // the end when cropping at the target.
        var outline = geometry.GetOutline();
        if (outline != null)
        {
          return SplitAtOutline(outline.Flatten(1d), start, control1, control2, end, !atSource);
        }
      }

      var curve = new GeneralPath(4);
      curve.MoveTo(start);
      curve.CubicTo(control1, control2, end);
      // Otherwise the intersection is searched on a flattened copy of the curve, then mapped back
      // to a curve parameter for SplitCubic.
      var intersection = FindFlattenedIntersection(node, edge, geometry, curve, atSource);
      if (!intersection.HasValue)
      {
        return null;
      }

      // A point that can't be mapped back onto the curve yields null, as does a curve that never
      // leaves the node.
      var parameter = curve.FindParameter(intersection.Value, 0);
      if (!parameter.HasValue)
      {
        return null;
      }
      return GeneralPath.SplitCubic(start, control1, control2, end, !atSource, parameter.Value);
    }

    /// <summary>
    /// Finds the point where the flattened curve leaves the node.
    /// </summary>
    private PointD? FindFlattenedIntersection(INode node, IEdge edge, IShapeGeometry geometry, GeneralPath curve, bool fromStart)
    {
      var cursor = curve.Flatten(1d).CreateCursor();
      var coordinates = new double[6];
      // fromStart chooses the curve's first MoveTo or its last LineTo as the starting inner point;
      // that point must be inside the node.
      if (fromStart ? !cursor.MoveNext() : !cursor.ToLast())
      {
        return null;
      }

      var type = cursor.GetCurrentEndPoint(coordinates);
      if (fromStart ? type != PathType.MoveTo : type != PathType.LineTo)
      {
        return null;
      }

      var inner = new PointD(coordinates[0], coordinates[1]);
      if (!IsInside(inner, node, geometry, edge))
      {
        return null;
      }

      // The first vertex outside the node ends the search; the intersection is preferred, then a
      // midpoint test picks inner or outer.
      while (fromStart ? cursor.MoveNext() : cursor.MovePrevious())
      {
        cursor.GetCurrentEndPoint(coordinates);
        var outer = new PointD(coordinates[0], coordinates[1]);
        if (IsInside(outer, node, geometry, edge))
        {
          inner = outer;
          continue;
        }

        var intersection = GetIntersection(node, geometry, edge, inner, outer);
        if (intersection.HasValue)
        {
          return intersection.Value;
        }

        var middle = PointD.Interpolate(inner, outer, 0.5);
        if (!IsInside(middle, node, geometry, edge))
        {
          return inner;
        }
        return outer;
      }
      return null;
    }

    /// <summary>
    /// Splits the cubic segment at its intersection with the given outline.
    /// </summary>
    private static PointD[] SplitAtOutline(GeneralPath outline, PointD start, PointD control1, PointD control2, PointD end, bool fromEnd)
    {
      // A coarse search at tolerance 5 decides whether there is any crossing; infinity means none.
      double roughParameter = outline.FindCubicIntersection(start.X, start.Y, control1.X, control1.Y,
        control2.X, control2.Y, end.X, end.Y, 5d, false, false);
      if (double.IsInfinity(roughParameter))
      {
        return null;
      }

      // A finer search at tolerance 0.5 refines the parameter, falling back to the coarse value
      // when it finds nothing.
      double fineParameter = outline.FindCubicIntersection(start.X, start.Y, control1.X, control1.Y,
        control2.X, control2.Y, end.X, end.Y, 0.5, true, fromEnd);
      double parameter = double.IsInfinity(fineParameter) ? roughParameter : fineParameter;
      return GeneralPath.SplitCubic(start, control1, control2, end, fromEnd, parameter);
    }

    /// <summary>
    /// Determines whether the given location lies inside the node.
    /// </summary>
    protected virtual bool IsInside(PointD location, INode node, IShapeGeometry nodeShapeGeometry, IEdge edge)
    {
      if (nodeShapeGeometry != null)
      {
        return nodeShapeGeometry.IsInside(location);
      }
      // Without a shape geometry, the node's layout rectangle is used with zero tolerance.
      return node.Layout.ToRectD().Contains(location, 0d);
    }

    /// <summary>
    /// Gets the shape geometry of the node from its style renderer.
    /// </summary>
    protected virtual IShapeGeometry GetNodeGeometry(INode node)
    {
      // A null result makes IsInside and GetIntersection use the layout rectangle.
      return node.Style.Renderer.GetShapeGeometry(node, node.Style);
    }

    /// <summary>
    /// Crops the path of the edge at the geometry of the source or target port.
    /// </summary>
    protected virtual GeneralPath CropEdgePathAtPortGeometry(IEdge edge, bool atSource, IArrow arrow, GeneralPath path)
    {
      IPort port = atSource ? edge.SourcePort : edge.TargetPort;
      var geometry = GetPortGeometry(port);
      // With no port geometry, which is the default from GetPortGeometry, only the arrow crop
      // applies.
      if (geometry == null)
      {
        return CropEdgePathAtArrow(atSource, arrow, path);
      }

      if (atSource)
      {
        var cursor = path.CreateCursor();
        var coordinates = new double[6];
        // The start point isn't checked for being inside the port; the first vertex outside it
        // marks the cut.
        if (!cursor.MoveNext() || cursor.GetCurrentEndPoint(coordinates) != PathType.MoveTo)
        {
          return path;
        }

        var inner = new PointD(coordinates[0], coordinates[1]);
        var cropped = false;
        while (cursor.MoveNext())
        {
          cursor.GetCurrentEndPoint(coordinates);
          double x = coordinates[0];
          double y = coordinates[1];
          var outer = new PointD(x, y);
          if (geometry.IsInside(outer))
          {
            inner = outer;
            continue;
          }

          path.TruncateBefore(cursor);
          var intersection = geometry.GetIntersection(inner, outer);
          var start = new GeneralPath(path.Count + 1);
          if (intersection.HasValue)
          {
            start.MoveTo(intersection.Value);
          }
          else
          {
            // Without an intersection, the path starts at the first outside vertex.
            start.MoveTo(x, y);
          }
          start.Append(path, true);
          path = start;
          cropped = true;
          break;
        }

        // A path that stays inside the port geometry is emptied, with no arrow crop.
        if (!cropped)
        {
          path.Clear();
        }
        else
        {
          path = CropEdgePathAtArrow(true, arrow, path);
        }
        return path;
      }
      else
      {
        var cursor = path.CreateCursor();
        var coordinates = new double[6];
        // At the target end, only a path whose last element is a LineTo is cropped; a final cubic
        // leaves it unchanged.
        if (!cursor.ToLast() || cursor.GetCurrentEndPoint(coordinates) != PathType.LineTo)
        {
          return path;
        }

        var inner = new PointD(coordinates[0], coordinates[1]);
        var cropped = false;
        while (cursor.MovePrevious())
        {
          cursor.GetCurrentEndPoint(coordinates);
          double x = coordinates[0];
          double y = coordinates[1];
          var outer = new PointD(x, y);
          if (geometry.IsInside(outer))
          {
            inner = outer;
            continue;
          }

          // Cuts the path back to the cursor and ends it at the crossing, or at the outside
          // vertex.
          path.Truncate(cursor);
          var intersection = geometry.GetIntersection(inner, outer);
          if (intersection.HasValue)
          {
            path.LineTo(intersection.Value);
          }
          else
          {
            path.LineTo(x, y);
          }
          cropped = true;
          break;
        }

        if (!cropped)
        {
          path.Clear();
        }
        else
        {
          path = CropEdgePathAtArrow(false, arrow, path);
        }
        return path;
      }
    }

    /// <summary>
    /// Gets the shape geometry of the port; none by default.
    /// </summary>
    protected virtual IShapeGeometry GetPortGeometry(IPort port)
    {
      // Returning null makes CropAtPort and the group handling in HandleEmptyPath fall back to
      // arrow cropping unless a subclass supplies a geometry.
      return null;
    }

    private sealed class ImmutableEdgePathCropper : IEdgePathCropper
    {
      /// <summary>
      /// Created with default settings and never exposed, so the shared Instance always crops with
      /// zero extra length at node outlines.
      /// </summary>
      private readonly DefaultEdgePathCropper cropper = new DefaultEdgePathCropper();

      public GeneralPath CropEdgePath(IEdge edge, bool atSource, IArrow arrow, GeneralPath path)
      {
        return cropper.CropEdgePath(edge, atSource, arrow, path);
      }
    }
  }
}
