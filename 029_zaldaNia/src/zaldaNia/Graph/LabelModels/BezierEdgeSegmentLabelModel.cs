using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Utils;

namespace zaldaNia.Graph.LabelModels {
  /// <summary>
  /// This label model positions an edge label relative to a segment of the edge's rendered path,
  /// which may also consist of bezier curves.
  /// </summary> 
  [GraphML(Name = "BezierEdgeSegmentLabelModel")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class BezierEdgeSegmentLabelModel : ILabelModel, ILookup, ILabelModelParameterFinder {
    private bool autoRotation;
    private double angle;
    private bool autoSnapping;

    private readonly FreeEdgeLabelModel freeEdgeLabelModelImpl = new FreeEdgeLabelModel();

    /// <summary>
    /// Initializes a new instance of the <see cref="BezierEdgeSegmentLabelModel"/> class.
    /// </summary>
    /// <seealso cref="AutoRotation"/>
    public BezierEdgeSegmentLabelModel() {
      Angle = 0;
      AutoRotation = true;
      AutoSnapping = false;
    }

    /// <summary>
    /// Gets or sets a value  indicating whether the labels preferred angle will also be 
    /// taken into account when determing the orientation angle of the label.
    /// If the auto orientation is disabled the the oritentation angle will default to zero, 
    /// therefore the text will be rendered from left to right.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "AutoRotationEnabled")]
    public bool AutoRotation {
      get { return autoRotation; }
      set { autoRotation = value; }
    }

    /// <summary>
    /// Gets or sets the preferred angle in degrees how the labels should be rotated with respect to 
    /// the reference orientation axis.
    /// </summary>
    /// <remarks>
    /// Positive values rotate the label counter clockwise, whereas negative values result in a 
    /// clockwise rotation.
    /// </remarks>
    [DefaultValue(0d)]
    [GraphML(Name = "Angle")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Angle {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Gets <c>true</c> if labels are auto-snapped on alignment when they are 
    /// close enough and their orientation angle is close to the edge's segment angle.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "AutoSnapping")]
    [DefaultValue(false)]
    public bool AutoSnapping {
      get { return autoSnapping; }
      set { autoSnapping = value; }
    }

    /// <summary>
    /// Implements lookup for contexts supported by this label model.
    /// </summary>
    /// <param name="type">Type of the wished context.</param>
    /// <returns>
    /// This implementation returns itself or <code>null</code>.
    /// </returns>
    public object Lookup(Type type) {
      if(type == typeof(ILabelModelParameterFinder)) {
        return this;
      }
      return null;
    }

    /// <summary>
    /// Calculates the geometry of the given label for the given model parameter.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="parameter">A parameter that has been created by this model.</param>
    /// <returns>The oriented rectangle of the label.</returns>
    public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter parameter) {
      var modelParameter = parameter as BezierEdgeSegmentLabelModelParameter;
      if(modelParameter == null) {
        throw new ArgumentException("This model cannot work with foreign parameters", "layoutParameter");
      }
      var edge = (IEdge) label.Owner;
      var pathPoints = edge.GetPathPoints();
      // A path with fewer than two points, or two points closer than 0.0001, has no usable
      // direction, so the label gets a straight geometry at the preferred angle instead of being
      // placed along a segment.
      if(pathPoints.Count < 2 || pathPoints.Count == 2 && pathPoints[0].DistanceTo(pathPoints[pathPoints.Count - 1]) < 0.0001) {
        var straightGeometry = new OrientedRectangle(0, 0, label.PreferredSize.Width, label.PreferredSize.Height, 0, -1) {
          Angle = Angle
        };
        // Without path points the label is centered half its bounds to the right of and below the
        // source port's top-left corner; otherwise it is centered on the first path point.
        if(pathPoints.Count < 2) {
          RectD bounds = straightGeometry.GetBounds();
          RectD portBounds = EdgeSegmentLabelModel.GetPortBounds(edge.SourcePort);
          straightGeometry.SetCenter(new PointD(portBounds.X + bounds.Width * 0.5, portBounds.Y + bounds.Height * 0.5));
        }
        else {
          straightGeometry.SetCenter(pathPoints[0].ToPointD());
        }
        return straightGeometry;
      }

      var path = edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetMutablePath();
      // A negative segment index comes from FindBestParameter when no segment matched, and it
      // means the ratio and distance are free anchors along the whole edge and not along a single
      // segment.
      if(modelParameter.SegmentIndex < 0) {
        // The free model takes the opposite rotation sense, so the angle is negated here and in
        // the auto-rotated case.
        double freeAngle = -Angle;
        if(AutoRotation) {
          // The tangent is taken from the end nearer to the ratio, at the start of the first
          // segment below 0.5 and at the end of the last segment otherwise.
          PathPosition? endPosition = modelParameter.SegmentRatio < 0.5
              ? path.GetPathPosition(ClampSegmentIndex(0, path), 0)
              : path.GetPathPosition(ClampSegmentIndex(path.Count - 1, path), 1);
          if(endPosition.HasValue) {
            freeAngle = -EdgeSegmentLabelModel.CalculateAngle(endPosition.Value.GetTangent(), Angle);
          }
        }
        return freeEdgeLabelModelImpl.GetGeometry(label,
            freeEdgeLabelModelImpl.CreateEdgeAnchored(modelParameter.SegmentRatio, modelParameter.Distance, freeAngle));
      }

      SizeD size = label.PreferredSize;
      int segmentIndex;
      // Target-relative indices count back from the last segment: with 5 segments, index 1 at
      // target maps to segment 5 - 1 - 1 = 3.
      if(modelParameter.PlaceAlongEdge == PlaceAlongEdge.AtTarget) {
        segmentIndex = ClampSegmentIndex(GetSegmentCount(path) - 1 - modelParameter.SegmentIndex, path);
      }
      else {
        segmentIndex = ClampSegmentIndex(modelParameter.SegmentIndex, path);
      }
      PathPosition? opt = path.GetPathPosition(segmentIndex, modelParameter.SegmentRatio);
      if(opt.HasValue) {
        var geometry = new OrientedRectangle(0, 0, size.Width, size.Height, 0, 0) {
          Angle = Angle
        };
        var position = opt.Value;
        PointD point = position.Point;
        PointD tangent = position.GetTangent().Normalized;
        if(AutoRotation) {
          geometry.Angle = EdgeSegmentLabelModel.CalculateAngle(tangent, Angle);
        }
        if(AutoSnapping) {
          // A zero distance snaps onto the edge and any other distance snaps to the right side,
          // which is the side the unsnapped branch below uses for positive distances.
          EdgeSides side = modelParameter.Distance == 0 ? EdgeSides.OnEdge : EdgeSides.RightOfEdge;
          var placementInfo = new EdgeSegmentLabelModel.LabelPlacementInfo(
              new EdgeSegmentLabelModel.Segment(point, point + tangent), modelParameter.SegmentRatio,
              modelParameter.Distance, 0, side, Angle, AutoRotation, false, false, label);
          EdgeSegmentLabelModel.SnapToSegment(geometry, point, placementInfo);
        }
        else {
          // The offset is along the left-hand normal (-y, x) of the unit tangent, so a positive
          // distance moves the center by that many units to that side of the path.
          geometry.SetCenter(point + new PointD(-tangent.Y, tangent.X) * modelParameter.Distance);
        }
        return geometry;
      }
      // When the path gives no position the rectangle stays at the origin with its default
      // orientation.
      return new OrientedRectangle(0, 0, size.Width, size.Height, 0, -1);
    }

    /// <summary>
    /// Out-of-range indices are clamped to the first or last counted segment. A path with no
    /// counted segments makes this return -1.
    /// </summary>
    private int ClampSegmentIndex(int index, IMutablePath path) {
      if(index < 0) {
        return 0;
      }
      int count = GetSegmentCount(path);
      if(index >= count) {
        return count - 1;
      }
      return index;
    }

    /// <summary>
    /// Determines the number of line, cubic and close segments of the given path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The number of counted segments.</returns>
    internal static int GetSegmentCount([NotNull] IMutablePath path) {
      // Quad and move segments are not counted, so this count matches the indices that
      // FindBestParameter assigns while it enumerates.
      int n = 0;
      for(var enumerator = path.GetEditablePathEnumerator();
          enumerator.MoveNext();) {
        PathSegmentType segType = enumerator.SegmentType;
        if(segType == PathSegmentType.LineTo ||
           segType == PathSegmentType.CubicTo ||
           segType == PathSegmentType.Close) {
          n++;
        }
      }
      return n;
    }

    /// <summary>
    /// Creates a label model parameter that can be used with this instance for a newly added label
    /// that has not yet been initialized.
    /// </summary>
    /// <returns>
    /// An instance of a model parameter.
    /// </returns>
    public ILabelModelParameter GetDefaultParameter() {
      return new BezierEdgeSegmentLabelModelParameter(this, 0, 0.5, 0, PlaceAlongEdge.AtSource);
    }

    /// <summary>
    /// Returns a parameter that will place the label at the specified position relative to the segment with the given
    /// index (0-based).
    /// </summary>
    /// <param name="segment">The index of the segment to which the parameter should be relative.</param>
    /// <param name="ratio">The ratio relative to the length of the specified segment.</param>
    /// <param name="distance">If 0, the label will lie exactly on the specified segment, otherwise
    /// it will be placed orthogonal to that segment at the specified distance.</param>
    /// <returns>A model parameter for a label that will be placed at an edge segment of bezier edges.</returns>
    [NotNull]
    public ILabelModelParameter CreateParameter(int segment, double ratio = 0.5, double distance = 0) {
      return new BezierEdgeSegmentLabelModelParameter(this, segment, ratio, distance, PlaceAlongEdge.AtSource);
    }

    /// <summary>
    /// Returns a parameter that will place the label at the specified position relative to the segment with the given
    /// index (0-based), counted from the target end of the edge.
    /// </summary>
    /// <param name="segment">The index of the segment, counted from the target end.</param>
    /// <param name="ratio">The ratio relative to the length of the specified segment, measured from the target end.</param>
    /// <param name="distance">The orthogonal distance to the segment.</param>
    /// <returns>A model parameter for a label that will be placed at an edge segment of bezier edges.</returns>
    [NotNull]
    public ILabelModelParameter CreateAtEndParameter(int segment, double ratio = 0.5, double distance = 0) {
      // The ratio is stored from the source end, so 1 - ratio is kept here and is reversed again
      // when the parameter is written to markup.
      return new BezierEdgeSegmentLabelModelParameter(this, segment, 1-ratio, distance, PlaceAlongEdge.AtTarget);
    }

    /// <summary>
    /// Gets the context for the label and parameter.
    /// </summary>
    /// <param name="owner">Owner of the label.</param>
    /// <param name="model">The parameter, may be <code>null</code>.</param>
    /// <returns>
    /// Context for the operation.
    /// </returns>
    public ILookup GetContext(ILabel owner, ILabelModelParameter model) {
      return LabelModelParameterContext.Instance;
    }

    /// <summary>
    /// Determines the best available parameter for the specified label and layout.
    /// </summary>
    /// <param name="label">An instance of <see cref="ILabel"/> which requires the parameter.</param>
    /// <param name="model">The model, which must be a <see cref="BezierEdgeSegmentLabelModel"/>.</param>
    /// <param name="layout">The layout's rectangle for the determination.</param>
    /// <returns>An instance of a model parameter.</returns>
    public ILabelModelParameter FindBestParameter(ILabel label, ILabelModel model, IOrientedRectangle layout) {
      var edge = label.Owner as IEdge;
      if(edge == null) {
        throw new ArgumentException("BezierEdgeSegmentLabelModel.FindBestParameter() can only handle edge labels.");
      }
      if(!(model is BezierEdgeSegmentLabelModel)) {
        throw new ArgumentException("BezierEdgeSegmentLabelModel.FindBestParameter() requires a BezierEdgeSegmentLabelModel.");
      }

      var arrayCopy = edge.GetPathPoints();
      // This uses the same degenerate-path test as GetGeometry, so such edges get the free-anchor
      // parameter (index -1) that GetGeometry handles the same way.
      if(arrayCopy.Count < 2 || arrayCopy.Count == 2 && arrayCopy[0].DistanceTo(arrayCopy[arrayCopy.Count - 1]) < 0.0001) {
        return new BezierEdgeSegmentLabelModelParameter(this, -1, 0, 0, PlaceAlongEdge.AtSource);
      }

      var path = edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetMutablePath();
      int segCount = GetSegmentCount(path);
      var segmentEnumerator = path.GetEditablePathEnumerator();

      PointD layoutCenter = layout.GetCenter();
      int index = 0;
      int bestSegIdx = -1;
      double bestRatio = Double.PositiveInfinity;
      double bestSqrDist = Double.PositiveInfinity;
      double labelOffsetSideway = double.NaN;
      int points = 0;
      PointD[] edgePoints = EdgeSegmentLabelModel.GetCornerPoints(layout);
      while(segmentEnumerator.MoveNext()) {
        // The index grows only for segment types other than QuadTo and MoveTo, so it lines up with
        // the indices that GetPathPosition expects here.
        if(segmentEnumerator.SegmentType != PathSegmentType.QuadTo && segmentEnumerator.SegmentType != PathSegmentType.MoveTo) {
          double? currRatio = path.GetPathPositionForDistance(layoutCenter, index);
          if(currRatio != null) {
            PathPosition? opt = path.GetPathPosition(index, currRatio.Value);
            if(opt != null) {
              var tuple = new ParameterType();

              var position = opt.Value;

              tuple.sig1 = position.Point;
              tuple.sig2 = position.Point + position.GetTangent();

              PointD d = tuple.sig1 - layoutCenter;
              double sqrDist = d.SquaredVectorLength;

              // With snapping on, a segment line that passes through the label's corners gives
              // distance 0, so the label snaps onto the edge; otherwise the distance is the
              // nearest corner's distance to the tangent line.
              if(AutoSnapping) {
                bool skipSegment = false;
                // The segment line crosses the label when the corners do not all lie on the same
                // side of it.
                int relPos = GetCcwSign(tuple.sig1, tuple.sig2, edgePoints[0]);
                for(int i = 1; i < edgePoints.Length; i++) {
                  PointD currentPoint = edgePoints[i];
                  if(relPos != GetCcwSign(tuple.sig1, tuple.sig2, currentPoint)) {
                    skipSegment = true;
                    break;
                  }
                }
                if(skipSegment) {
                  if(sqrDist < bestSqrDist) {
                    bestSqrDist = sqrDist;
                    bestSegIdx = index;
                    bestRatio = currRatio.Value;
                    labelOffsetSideway = 0;
                  }
                }
                else {
                  if(sqrDist < bestSqrDist) {
                    bestSqrDist = sqrDist;
                    bestSegIdx = index;
                    bestRatio = currRatio.Value;
                    labelOffsetSideway = edgePoints.Min(tuple.GetDistance);
                    // The sign from the reversed tangent sets which side of the path the label
                    // lies on, and it multiplies the unsigned offset when the parameter is built.
                    points = GetCcwSign(tuple.sig2, tuple.sig1, layoutCenter);
                  }
                }
              }
              else {
                if(sqrDist < bestSqrDist) {
                  bestSqrDist = sqrDist;
                  bestSegIdx = index;
                  bestRatio = currRatio.Value;
                  labelOffsetSideway = Math.Sqrt(bestSqrDist);
                  points = GetCcwSign(tuple.sig2, tuple.sig1, layoutCenter);
                }
              }
            }
          }
          index++;
        }
      }

      if(bestSegIdx != -1) {
        // Segments in the back half are stored as target-relative, so labels near the target stay
        // near it when segments are added at the source end. With 6 segments, index 3 (which is
        // greater than 2) becomes target index 2.
        if(bestSegIdx > (segCount - 2) / 2) {
          return new BezierEdgeSegmentLabelModelParameter(this, (segCount - 1) - bestSegIdx, bestRatio,
              points * labelOffsetSideway, PlaceAlongEdge.AtTarget);
        }
        return new BezierEdgeSegmentLabelModelParameter(this, bestSegIdx, bestRatio, points * labelOffsetSideway, PlaceAlongEdge.AtSource);
        
      }

      // If no segment gave a position, the parameter falls back to a ratio and signed distance
      // measured along the straight line between the ports.
      FindTo(edge, layoutCenter, out double to, out double dist);
      return new BezierEdgeSegmentLabelModelParameter(this, -1, to, dist, PlaceAlongEdge.AtSource);
    }

    /// <summary>
    /// The ratio is the projection of the point onto the line between the ports. The distance is
    /// signed by the cross product, so the two sides come out with opposite signs.
    /// </summary>
    internal static void FindTo(IEdge edge, PointD panelCenter, out double to, out double dist) {
      
      var sourcePos = edge.SourcePort.GetPosition();
      var targetPos = edge.TargetPort.GetPosition();

      double dx = targetPos.X - sourcePos.X;
      double dy = targetPos.Y - sourcePos.Y;
      // Ports at the same position would leave no direction, so a horizontal direction is used to
      // avoid dividing by zero.
      if(dx == 0 && dy == 0) {
        dx = 1;
      }

      PointD edgeToPanelSegment = panelCenter.GetProjectionOnLine(sourcePos, new PointD(dx, dy));
      double ptX = edgeToPanelSegment.X;
      double ptY = edgeToPanelSegment.Y;

      // Dividing by the larger component keeps the ratio well conditioned: with dx=10, dy=2 and a
      // projection 5 units along x, the ratio is 0.5.
      to = Math.Abs(dx) > Math.Abs(dy)
          ? ((ptX - sourcePos.X) / dx)
              : ((ptY - sourcePos.Y) / dy);

      double distX = panelCenter.X - ptX;
      double distY = panelCenter.Y - ptY;
      dist = Math.Sign((dx * distY) - (distX * dy)) *
        (edgeToPanelSegment - panelCenter).VectorLength;
    }

    /// <summary>
    /// Gives +1, -1 or 0 for the orientation of C relative to the line through B and A, using the
    /// sign of the 2D cross product.
    /// </summary>
    private static int GetCcwSign(PointD pointA, PointD pointB, PointD pointC) {
      return Math.Sign((pointA.X - pointB.X) * (pointC.Y - pointB.Y) -
        ((pointA.Y - pointB.Y) * (pointC.X - pointB.X)));
    }

    /// <summary>
    /// The model parameter of <see cref="BezierEdgeSegmentLabelModel"/>.
    /// </summary>
    internal sealed class BezierEdgeSegmentLabelModelParameter : ILabelModelParameter, ICloneable, IMarkupExtensionConvertible {
      private readonly BezierEdgeSegmentLabelModel model;
      private readonly int segmentIndex;
      private readonly double segmentRatio;
      private readonly double distance;
      /// <summary>
      /// The field is stored in source-relative form; the ratio of an AtTarget parameter is already
      /// flipped.
      /// </summary>
      private PlaceAlongEdge placeAlongEdge;

      public BezierEdgeSegmentLabelModelParameter([NotNull] BezierEdgeSegmentLabelModel model, int segmentIndex,
                                                  double segmentRatio, double distance, PlaceAlongEdge placeAlongEdge) {
        this.distance = distance;
        this.model = model;
        this.segmentIndex = segmentIndex;
        this.segmentRatio = segmentRatio;
        PlaceAlongEdge = placeAlongEdge;
      }

      public PlaceAlongEdge PlaceAlongEdge {
        get { return placeAlongEdge; }
        private set { placeAlongEdge = value; }
      }

      public object Clone() {
        return MemberwiseClone();
      }

      public ILabelModel Model {
        get { return model; }
      }

      public int SegmentIndex {
        get { return segmentIndex; }
      }

      public double SegmentRatio {
        get { return segmentRatio; }
      }

      public double Distance {
        get { return distance; }
      }

      public bool Supports(ILabel label) {
        return label.Owner is IEdge;
      }

      bool IMarkupExtensionConvertible.CanConvert(IWriteContext context, object value) {
        return true;
      }

      MarkupExtension IMarkupExtensionConvertible.Convert(IWriteContext context, object value) {
        // This undoes the flip from CreateAtEndParameter, so the markup holds the ratio as it is
        // measured from the target end.
        double ratio = PlaceAlongEdge == PlaceAlongEdge.AtTarget ? 1 - SegmentRatio : SegmentRatio;
        return new BezierEdgeSegmentLabelModelParameterExtension {
          Model = Model,
          Distance = Distance,
          SegmentRatio = ratio,
          SegmentIndex = SegmentIndex,
          PlaceAlongEdge = PlaceAlongEdge
        };
      }
    }

    private sealed class ParameterType {
      public PointD sig1;
      public PointD sig2;

      internal double GetDistance(PointD o) {
        // The distance is measured to the short tangent segment from sig1 to sig2, not to the
        // curve itself.
        return o.DistanceToSegment(sig1, sig2);
      }
    }
  }
}
