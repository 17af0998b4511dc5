/*
 * Places edge labels at a ratio along an edge's whole curved path, and works back from a label's
 * position to such a ratio. GetGeometry finds the point at the ratio on the flattened rendered
 * path. FindSegment maps that point to a segment index and a ratio within that segment, which an
 * internal BezierEdgeSegmentLabelModel then turns into geometry. FindBestParameter does the
 * reverse: it asks the segment model for a segment parameter and converts it into a fraction of
 * the path length. Both methods copy AutoRotation, AutoSnapping and Angle into the shared segment
 * model before using it. Edges with fewer than two path points, or two nearly coincident ones,
 * bypass the segment model.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Utils;

namespace zaldaNia.Graph.LabelModels
{
  [GraphML(Name = "BezierEdgePathLabelModel")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class BezierEdgePathLabelModel : ILabelModel, ILookup, ILabelModelParameterFinder
  {
    /// <summary>
    /// Does the actual per-segment placement; it is shared across calls and its settings are
    /// overwritten from this model's properties each time it is used.
    /// </summary>
    private readonly BezierEdgeSegmentLabelModel segmentModel = new BezierEdgeSegmentLabelModel();
    /// <summary>
    /// Used only when the flattened path yields no tangent at the requested ratio.
    /// </summary>
    private readonly FreeEdgeLabelModel freeModel = new FreeEdgeLabelModel();
    private bool autoRotation;
    private double angle;
    private bool autoSnapping;

    public BezierEdgePathLabelModel()
    {
      this.Angle = 0.0;
      this.AutoRotation = true;
      this.AutoSnapping = false;
    }

    [DefaultValue(true)]
    [GraphML(Name = "AutoRotationEnabled")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool AutoRotation
    {
      get
      {
        return this.autoRotation;
      }
      set
      {
        this.autoRotation = value;
      }
    }

    [DefaultValue(0.0)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "Angle")]
    public double Angle
    {
      get
      {
        return this.angle;
      }
      set
      {
        this.angle = value;
      }
    }

    [GraphML(Name = "AutoSnapping")]
    [DefaultValue(false)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AutoSnapping
    {
      get
      {
        return this.autoSnapping;
      }
      set
      {
        this.autoSnapping = value;
      }
    }

    /// <summary>
    /// Exposes this model as its own parameter finder; any other requested type yields null.
    /// </summary>
    public object Lookup(Type type)
    {
      if (type == typeof (ILabelModelParameterFinder))
        return (object) this;
      return (object) null;
    }

    public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter layoutParameter)
    {
      // Only RatioParameter instances are accepted; a parameter of any other type raises
      // ArgumentException.
      BezierEdgePathLabelModel.RatioParameter parameter = layoutParameter as BezierEdgePathLabelModel.RatioParameter;
      if (parameter == null)
        throw new ArgumentException("This model cannot work with foreign parameters", nameof (layoutParameter));
      IEdge owner = (IEdge) label.Owner;
      IListEnumerable<IPoint> bendLocations = GraphExtensions.GetPathPoints(owner);
      // A degenerate path has fewer than two points, or exactly two points less than 0.0001 apart,
      // so it gives no usable direction. The label then keeps its preferred size and this model's
      // Angle, with no rotation along the edge.
      if (bendLocations.Count < 2 || bendLocations.Count == 2 && PointExtensions.DistanceTo(bendLocations[0], bendLocations[bendLocations.Count - 1]) < 0.0001)
      {
        // The up vector (0, -1) gives an upright box before Angle is applied.
        OrientedRectangle geometry = new OrientedRectangle(0.0, 0.0, label.PreferredSize.Width, label.PreferredSize.Height, 0.0, -1.0)
        {
          Angle = this.Angle
        };
        // With no path points, the label's bounds get their top-left at the top-left of the source
        // node layout, or of the 5 by 5 box around the port; e.g. a layout at (10, 20) with 40 by
        // 10 bounds gives center (30, 25). With two coincident points, the label is centered on
        // the first point.
        if (bendLocations.Count < 2)
        {
          RectD edgeOriginCornerPoint = BezierEdgePathLabelModel.DetermineSourceEdgeOriginCornerPoint(owner.SourcePort);
          RectD rectD = OrientedRectangleExtensions.GetBounds(geometry);
          OrientedRectangleExtensions.SetCenter(geometry, new PointD(edgeOriginCornerPoint.X + rectD.Width * 0.5, edgeOriginCornerPoint.Y + rectD.Height * 0.5));
        }
        else
          OrientedRectangleExtensions.SetCenter(geometry, PointExtensions.ToPointD(bendLocations[0]));
        return (IOrientedRectangle) geometry;
      }
      // The segment model holds its own copies of these settings, so they are synchronized before
      // every delegation.
      this.segmentModel.AutoRotation = this.AutoRotation;
      this.segmentModel.AutoSnapping = this.AutoSnapping;
      this.segmentModel.Angle = this.Angle;
      // Absolute parameters go straight to the segment model with segment index -1 and the stored
      // Ratio and Distance unchanged.
      if (parameter.Absolute)
        return this.segmentModel.GetGeometry(label, this.segmentModel.CreateRatioParameter(-1, parameter.Ratio, parameter.Distance));
      // In the relative case, Ratio is a fraction of the length of the rendered path flattened
      // with tolerance 1.0. The tangent point at that fraction is then located on the unflattened
      // path to get a segment index and a ratio within that segment.
      Tangent? tangent = owner.Style.Renderer.GetPathGeometry(owner, owner.Style).GetPath().Flatten(1.0).GetTangent(parameter.Ratio);
      if (tangent.HasValue)
      {
        double t;
        int segmentIndex;
        BezierEdgePathLabelModel.FindSegment(owner, tangent.Value.Point, out segmentIndex, out t);
        return this.segmentModel.GetGeometry(label, this.segmentModel.CreateRatioParameter(segmentIndex, t, parameter.Distance));
      }
      // With no tangent available, free placement takes Ratio and Distance as its values together
      // with this model's Angle.
      return this.freeModel.GetGeometry(label, this.freeModel.CreateParameter(parameter.Ratio, parameter.Distance, this.Angle));
    }

    public ILabelModelParameter CreateDefaultParameter()
    {
      // The default parameter sits at the middle of the path (ratio 0.5), on the path itself
      // (distance 0), and is relative.
      return (ILabelModelParameter) new BezierEdgePathLabelModel.RatioParameter(this, 0.5, 0.0, false);
    }

    [NotNull]
    public ILabelModelParameter CreateRatioParameter(double ratio, double distance = 0.0, bool absolute = false)
    {
      return (ILabelModelParameter) new BezierEdgePathLabelModel.RatioParameter(this, ratio, distance, absolute);
    }

    public ILookup GetContext(ILabel label, ILabelModelParameter parameter)
    {
      return Lookups.Empty;
    }

    /// <summary>
    /// Returns the layout of the node that owns the port; a port owned by anything else gets a box
    /// around its location.
    /// </summary>
    private static RectD DetermineSourceEdgeOriginCornerPoint(IPort port)
    {
      if (port.Owner is INode owner)
        return RectangleExtensions.ToRectD(owner.Layout);
      PointD pointD = GraphExtensions.GetLocation(port);
      // A 5 by 5 box centered on the port location.
      return new RectD(pointD.X - 2.5, pointD.Y - 2.5, 5.0, 5.0);
    }

    /// <summary>
    /// Finds the segment whose projection of location lies closest to location and reports that
    /// segment's index and ratio. If no segment yields a projection, segmentIndex stays -1 and t
    /// stays positive infinity.
    /// </summary>
    private static void FindSegment(IEdge edge, PointD location, out int segmentIndex, out double t)
    {
      GeneralPath path = edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetPath();
      GeneralPath.PathCursor cursor = path.CreateCursor();
      int num1 = 0;
      segmentIndex = -1;
      t = double.PositiveInfinity;
      double num3 = double.PositiveInfinity;
      while (cursor.MoveNext())
      {
        // MoveTo and QuadTo entries are skipped and not counted, which is the same segment
        // numbering FindBestParameter uses.
        if (cursor.GetCurrentType() != PathType.QuadTo && cursor.GetCurrentType() != PathType.MoveTo)
        {
          double? nullable1 = path.GetProjectionRatio(location, num1);
          if (nullable1.HasValue)
          {
            Tangent? intersection = path.GetSegmentTangent(num1, nullable1.Value);
            if (intersection.HasValue)
            {
              Tangent valueOrDefault = intersection.Value;
              // Squared distances are compared; the strict less-than keeps the first segment on
              // ties.
              double squaredVectorLength = (valueOrDefault.Point - location).SquaredVectorLength;
              if (squaredVectorLength < num3)
              {
                num3 = squaredVectorLength;
                segmentIndex = num1;
                t = nullable1.Value;
              }
            }
          }
          ++num1;
        }
      }
    }

    /// <summary>
    /// Turns a label box into a relative path ratio. The segment model picks a segment and a ratio
    /// within it, and the share of path length lying before that point becomes the result.
    /// </summary>
    public ILabelModelParameter FindBestParameter(ILabel item, ILabelModel model, IOrientedRectangle modelItem)
    {
      if (!(item.Owner is IEdge))
        throw new ArgumentException("BezierEdgePathLabelModel.FindBestParameter() can only handle edge labels.");
      if (!(model is BezierEdgePathLabelModel))
        throw new ArgumentException("BezierEdgePathLabelModel.FindBestParameter() requires a BezierEdgePathLabelModel.");
      IEdge owner = (IEdge) item.Owner;
      IListEnumerable<IPoint> bendLocations = GraphExtensions.GetPathPoints(owner);
      // Degenerate paths get ratio 0, since GetGeometry places their labels at a fixed spot
      // regardless of ratio.
      if (bendLocations.Count < 2 || bendLocations.Count == 2 && PointExtensions.DistanceTo(bendLocations[0], bendLocations[bendLocations.Count - 1]) < 0.0001)
        return (ILabelModelParameter) new BezierEdgePathLabelModel.RatioParameter(this, 0.0, 0.0, false);
      this.segmentModel.AutoRotation = this.AutoRotation;
      this.segmentModel.AutoSnapping = this.AutoSnapping;
      this.segmentModel.Angle = this.Angle;
      BezierEdgeSegmentLabelModel.RatioParameter parameter = this.segmentModel.FindBestParameter(item, (ILabelModel) this.segmentModel, modelItem) as BezierEdgeSegmentLabelModel.RatioParameter;
      if (parameter != null && parameter.SegmentIndex >= 0)
      {
        GeneralPath path = owner.Style.Renderer.GetPathGeometry(owner, owner.Style).GetPath();
        int segmentIndex = parameter.SegmentIndex;
        double segmentRatio = parameter.SegmentRatio;
        // Target-anchored segment indices count from the end, so they are turned into source-side
        // indices; e.g. with 4 segments, index 0 from the target becomes 3.
        if (parameter.PlaceAlongEdge == PlaceAlongEdge.AtTarget)
          segmentIndex = BezierEdgeSegmentLabelModel.GetSegmentCount(path) - 1 - segmentIndex;
        // The full flattened length is the denominator of the resulting ratio.
        double num1 = path.Flatten(1.0).GetLength();
        GeneralPath.PathCursor cursor = path.CreateCursor();
        // The first entry is read only for the start point of the first segment.
        cursor.MoveNext();
        PointD pointD1 = cursor.GetCurrentEndPoint();
        int num2 = 0;
        // Receives the control-point and end-point coordinates of the current entry.
        double[] p = new double[6];
        while (cursor.MoveNext())
        {
          PointD newEnd = cursor.GetCurrentEndPoint();
          if (cursor.GetCurrentType() != PathType.QuadTo && cursor.GetCurrentType() != PathType.MoveTo)
          {
            // At the chosen segment, the path is cut back to just before it and only the part up
            // to segmentRatio is added again. A cubic is split at that ratio; anything else gets a
            // straight line to the interpolated point, e.g. (0,0) to (10,0) at 0.3 ends at (3,0).
            if (num2 == segmentIndex)
            {
              if (cursor.GetCurrent(p) == PathType.CubicTo)
              {
                PointD[] pointDArray = GeneralPath.CalculateBezierSubCurve(pointD1, new PointD(p[0], p[1]), new PointD(p[2], p[3]), new PointD(p[4], p[5]), true, segmentRatio);
                cursor.MovePrevious();
                path.Truncate(cursor);
                path.CubicTo(pointDArray[1], pointDArray[2], pointDArray[3]);
                break;
              }
              cursor.MovePrevious();
              path.Truncate(cursor);
              path.LineTo(pointD1 + segmentRatio * (newEnd - pointD1));
              break;
            }
            pointD1 = newEnd;
            ++num2;
          }
        }
        // The result is the truncated length over the full length, e.g. 30 over 120 gives 0.25.
        double num3 = path.Flatten(1.0).GetLength() / num1;
        return (ILabelModelParameter) new BezierEdgePathLabelModel.RatioParameter(this, num3, parameter.Distance, false);
      }
      // When no segment is found, the ratio comes from the label center's offset. It is marked
      // absolute so that GetGeometry passes it to the segment model unchanged.
      double offsetBasedRatio;
      double distance;
      BezierEdgeSegmentLabelModel.GetOffsetBasedRatio(owner, OrientedRectangleExtensions.GetCenter(modelItem), out offsetBasedRatio, out distance);
      return (ILabelModelParameter) new BezierEdgePathLabelModel.RatioParameter(this, offsetBasedRatio, distance, true);
    }

    /// <summary>
    /// An immutable placement for this model: a ratio along the path, a distance from it, and
    /// whether Ratio goes to the segment model directly instead of being read as a fraction of path
    /// length.
    /// </summary>
    internal sealed class RatioParameter : ILabelModelParameter, ICloneable, IMarkupExtensionConvertible
    {
      private readonly BezierEdgePathLabelModel model;
      private readonly double ratio;
      private readonly double distance;
      private readonly bool absolute;

      public RatioParameter(
        [NotNull] BezierEdgePathLabelModel model,
        double ratio,
        double distance,
        bool absolute = false)
      {
        this.distance = distance;
        this.absolute = absolute;
        this.model = model;
        this.ratio = ratio;
      }

      public object Clone()
      {
        // All fields are readonly, so the shallow copy keeps the same values and the same owning
        // model.
        return this.MemberwiseClone();
      }

      public ILabelModel Model
      {
        get
        {
          return (ILabelModel) this.model;
        }
      }

      public double Ratio
      {
        get
        {
          return this.ratio;
        }
      }

      public double Distance
      {
        get
        {
          return this.distance;
        }
      }

      public bool Absolute
      {
        get
        {
          return this.absolute;
        }
      }

      public bool Supports(ILabel label)
      {
        return label.Owner is IEdge;
      }

      bool IMarkupExtensionConvertible.CanConvert(IWriteContext context, object value)
      {
        return true;
      }

      /// <summary>
      /// Serializes through the markup extension, which rebuilds the parameter from these four
      /// values.
      /// </summary>
      MarkupExtension IMarkupExtensionConvertible.Convert(IWriteContext context, object value)
      {
        return (MarkupExtension) new BezierEdgePathLabelModelParameterExtension()
        {
          Model = this.Model,
          Distance = this.Distance,
          Ratio = this.Ratio,
          Absolute = this.Absolute
        };
      }
    }
  }
}
