using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Utils;

namespace zaldaNia.Graph.LabelModels {
  /// <summary>
  /// Places an edge label relative to the edge's path as defined by the current renderer.
  /// </summary>
  /// <remarks>
  /// This label model can be used to position labels at the edge's path and let them follow when
  /// the edge geometry changes or the edge is re-routed.
  /// Since the label position is specifed relative to the edge path, labels do not get dislocated 
  /// if the user modifies the edge path by moving the bend's position, or inserting or removing
  /// bend points.
  /// </remarks>
  [GraphML(Name = "EdgePathLabelModel")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class EdgePathLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider, ILabelModelParameterFinder {
    private EdgeSides sideOfEdge;
    private double distance;
    private double offset;
    private bool autoRotation;
    private double angle;

    /// <summary>
    /// Initializes a new instance of the <see cref="EdgePathLabelModel"/> class.
    /// </summary>
    public EdgePathLabelModel() : this(0, 0, 0, true, EdgeSides.OnEdge | EdgeSides.LeftOfEdge | EdgeSides.RightOfEdge) {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EdgePathLabelModel"/> class with
    /// the specified properties.
    /// </summary>
    /// <param name="distance">The additional distance between the edge and the label.</param>
    /// <param name="offset">The additional offset from the path of the edge.</param>
    /// <param name="angle">The preferred angle in degrees with respect to the edges tangent at the
    /// label's position.</param>
    /// <param name="autoRotation">
    /// If <c>true</c>, the orientation angle will be adjusted to the edge's path.
    /// </param>
    /// <param name="sideOfEdge">The preferred location of the label with respect to the
    /// edge. This parameter can be one or more values of the <see cref="EdgeSides"/>
    /// enumeration. If more than one value is specified, the label will be placed according to these
    /// preferences.</param>
    public EdgePathLabelModel(double distance, double offset, double angle, bool autoRotation, EdgeSides sideOfEdge) {
      Distance = distance;
      Offset = offset;
      Angle = angle;
      AutoRotation = autoRotation;
      SideOfEdge = sideOfEdge;
    }

    /// <summary>
    /// Gets or sets the preferred location of the label with respect to the edge.
    /// </summary>
    /// <remarks>
    /// This property may be set to one or more values of the <see cref="EdgeSides"/> enumeration.
    /// If more than one value is specified, the label will be placed according to these preferences.
    /// </remarks>
    /// <seealso cref="CreateParameter(double,EdgeSides)"/>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "SideOfEdge"),
    DefaultValue(typeof(EdgeSides), "OnEdge, LeftOfEdge, RightOfEdge")]
    public EdgeSides SideOfEdge {
      get { return sideOfEdge; }
      set { sideOfEdge = value; }
    }

    /// <summary>
    /// Gets or sets the additional distance between the edge and the label.
    /// </summary>
    /// <remarks>
    /// This property is of special interest if the placement of an edge label right on the edge would make it
    /// ambiguous which label belongs to which edge or node.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(0d)]
    [GraphML(Name = "Distance")]
    public double Distance {
      get { return distance; }
      set { distance = value; }
    }

    /// <summary>
    /// Gets or sets the additional offset from the edge's path.
    /// </summary>
    /// <remarks>This property may be set, e.g., to the negative arrow height for an edge label that should be placed
    /// above an arrow.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(0d)]
    [GraphML(Name = "Offset")]
    public double Offset {
      get { return offset; }
      set { offset = value; }
    }

    /// <summary>
    /// Gets or sets a value  indicating whether the labels preferred angle will also be 
    /// taken into account when determing the orientation angle of the label.
    /// If the auto orientation is disabled the the oritentation angle will default to zero, 
    /// therefore the text will be rendered from left to right.
    /// </summary>
    [DefaultValue(true)]
    [GraphML(Name = "AutoRotationEnabled")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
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
    [GraphML(Name = "Angle")]
    [DefaultValue(0d)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Angle {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Implements lookup for contexts supported by this label model.
    /// </summary>
    /// <param name="type">Type of the wished context.</param>
    /// <returns>
    /// This implementation returns itself or <c>null</c>.
    /// </returns>
    public object Lookup(Type type) {
      if (type == typeof(ILabelModelParameterProvider)) {
        return this;
      }
      if (type == typeof(ILabelModelParameterFinder)) {
        return this;
      }
      return null;
    }

    /// <summary>
    /// Gets the context for the label and parameter.
    /// </summary>
    /// <param name="owner">Owner of the label.</param>
    /// <param name="model">The parameter, may be <c>null</c>.</param>
    /// <returns>
    /// Context for the operation.
    /// </returns>
    public ILookup GetContext(ILabel owner, ILabelModelParameter model) {
      return LabelModelParameterContext.Instance;
    }

    /// <summary>
    /// Creates a default model parameter which places the label at the middle of the edge's path.
    /// </summary>
    /// <returns>
    /// A model parameter which places the label at the middle of the edge's path.
    /// </returns>
    /// <seealso cref="CreateParameter(double,EdgeSides)"/>
    public ILabelModelParameter GetDefaultParameter() {
      // Parameters need a single side, so the combined SideOfEdge flags are reduced to one.
      return new EdgePathLabelModelParameter(this, 0.5, EdgeSegmentLabelModel.ToSingleSide(SideOfEdge));
    }

    /// <summary>
    /// A sophisticated factory method to create a label model parameter which
    /// places the label at a given position on the respective path of the edge.
    /// </summary>
    /// <param name="segmentRatio">
    /// The off-center ratio along the path at which to place the label. E.g. the specified label position
    /// will be at the exact middle of the path if ratio = 0.5, or near the end of the path
    /// if ratio = 1.
    /// </param>
    /// <param name="sideOfEdge">
    /// The location of the label with respect to the edge. This parameter must be a single value
    /// of the <see cref="EdgeSides"/> enumeration.
    /// </param>
    /// <returns>An instance of a model parameter as requested.</returns>
    /// <seealso cref="GetDefaultParameter()"/>
    /// <seealso cref="SideOfEdge"/>
    [NotNull]
    public ILabelModelParameter CreateParameter(double segmentRatio = 0.5, EdgeSides sideOfEdge = EdgeSides.OnEdge) {
      // Combined flags are rejected because a parameter places a label on exactly one side.
      if(sideOfEdge != EdgeSides.OnEdge &&
          sideOfEdge != EdgeSides.LeftOfEdge &&
          sideOfEdge != EdgeSides.RightOfEdge &&
          sideOfEdge != EdgeSides.AboveEdge &&
          sideOfEdge != EdgeSides.BelowEdge) {
        throw new ArgumentException("Side of edge must be a single enum value", nameof(sideOfEdge));
      }
      return new EdgePathLabelModelParameter(this, segmentRatio, sideOfEdge);
    }

    IOrientedRectangle ILabelModel.GetGeometry(ILabel label, ILabelModelParameter parameter) {
      // A foreign parameter falls back to the default one and does not throw, unlike the bezier
      // model.
      EdgePathLabelModelParameter modelParameter = parameter as EdgePathLabelModelParameter
                                                   ?? (EdgePathLabelModelParameter) GetDefaultParameter();
      PointD[] points = EdgeSegmentLabelModel.GetPathPoints((IEdge) label.Owner);
      // Two points closer than 0.0001 give no direction, so the straight-line geometry at the
      // fixed Angle is used.
      if(points.Length == 2 && points[0].DistanceTo(points[1]) < 0.0001) {
        return EdgeSegmentLabelModel.GetStraightLineGeometry(label, points, Angle);
      }
      // The overall path ratio is mapped to a segment index and a ratio within that segment; the
      // first and last flags let the segment model treat the ends of the path differently.
      var location = EdgeSegmentLabelModel.FindSegment(points, modelParameter.Ratio);
      int segmentIndex = location.SegmentIndex;
      return EdgeSegmentLabelModel.CalculateGeometry(new EdgeSegmentLabelModel.LabelPlacementInfo(
          EdgeSegmentLabelModel.GetSegment(points, segmentIndex), location.SegmentRatio, Distance, Offset,
          modelParameter.Side, Angle, AutoRotation, segmentIndex == 0, segmentIndex >= points.Length - 2, label));
    }

    IEnumerable<ILabelModelParameter> ILabelModelParameterProvider.GetParameters(ILabel label, ILabelModel labelModel) {
      EdgeSegmentLabelModel.ParameterSelector parameterProvider = (seg, segmentRatio, ratio, side, placeAlong) => {
        // Candidates that lie exactly on a segment's end are nudged by 0.0001 into the segment, so
        // each one maps back to the segment it was made from.
        if(segmentRatio == 0.0d) {
          ratio += 0.0001;
        }
        if(segmentRatio == 1.0d) {
          ratio -= 0.0001;
        }
        return new EdgePathLabelModelParameter(this, ratio, side);
      };

      return EdgeSegmentLabelModel.CreateCandidateParameters(Distance, Offset, SideOfEdge, Angle, AutoRotation,
          parameterProvider, label, labelModel);
    }

    ILabelModelParameter ILabelModelParameterFinder.FindBestParameter(ILabel label,
        ILabelModel model, IOrientedRectangle layout) {
      if(!(label.Owner is IEdge)) {
        throw new ArgumentException("EdgePathLabelModel.findBestParameter() can only handle edge labels.");
      }

      if(!(model is EdgePathLabelModel)) {
        throw new ArgumentException("EdgePathLabelModel.findBestParameter() can only handle EdgePathLabelModel.");
      }
      EdgePathLabelModel edgeLabelModelImpl = (EdgePathLabelModel) model;

      double segmentLength = 0;
      double distance = 0;
      double pathRatio = 0;
      EdgeSides side = EdgeSides.OnEdge;

      EdgeSegmentLabelModel edgeSegmentLabelModelImpl = new EdgeSegmentLabelModel {
        Angle = Angle,
        AutoRotation = AutoRotation,
        Distance = Distance,
        Offset = Offset,
        SideOfEdge = SideOfEdge
      };
      // The second callback adds up the lengths of the segments that come before; the first one
      // records the hit segment's ratio, side and the distance from the start of the path.
      if(edgeSegmentLabelModelImpl.EvaluateLabel(label, layout, (segment, d, segmentSide, index, count) => {
        if(d < 0) {
          // Ratios below 0 are kept only on the first segment and ratios above 0.9999 only on the
          // last one. Between those, they are clamped so the label stays inside its segment.
          pathRatio = index > 0 ? 0 : d;
        }
        else if(d <= 0.9999) {
          pathRatio = d;
        }
        else {
          pathRatio = index < count - 2 ? 0.9999 : d;
        }
        distance = segmentLength + (segment.Length * pathRatio);
        side = segmentSide;
      }, segment => {
        segmentLength += segment.Length;
      })) {
        // Ratios outside [0,1] before the start or past the end are kept as they are and not
        // normalized by the path length.
        if(0.0 <= pathRatio && 1.0 >= pathRatio) {
          // This is normalized by the total length: 30 units along a path of length 120 gives
          // 0.25.
          pathRatio = distance / segmentLength;
        }

        return edgeLabelModelImpl.CreateParameter(pathRatio, side);
      }
      return edgeLabelModelImpl.GetDefaultParameter();
    }

    private sealed class EdgePathLabelModelParameter : ILabelModelParameter, ICloneable, IMarkupExtensionConvertible {
      private double ratio;
      private EdgeSides side;
      private ILabelModel model;

      public EdgePathLabelModelParameter([NotNull] EdgePathLabelModel model, double ratio, EdgeSides side) {
        Model = model;
        Ratio = ratio;
        Side = side;
      }

      public double Ratio {
        get { return ratio; }
        private set { ratio = value; }
      }

      public EdgeSides Side {
        get { return side; }
        private set { side = value; }
      }

      public ILabelModel Model {
        get { return model; }
        private set { model = value; }
      }

      public object Clone() {
        return MemberwiseClone();
      }

      public bool Supports(ILabel label) {
        return label.Owner is IEdge;
      }

      bool IMarkupExtensionConvertible.CanConvert(IWriteContext context, object value) {
        return true;
      }

      MarkupExtension IMarkupExtensionConvertible.Convert(IWriteContext context, object value) {
        // The ratio is written unchanged, because this parameter is always measured from the start
        // of the path.
        return new EdgePathLabelModelParameterExtension(Side, Ratio, Model);
      }
    }
  }
}
