/*
 * Places an edge label at one of nine spots: at the source end, the middle or the target end of
 * the edge path, each above, on or below it. Each instance owns an EdgeSegmentLabelModel with six
 * preset parameters for the source and target spots, and a RotatedSliderEdgeLabelModel parameter
 * for the three middle spots. GetGeometry writes the needed distance, and for the middle spots the
 * angle, into those inner models and then delegates to them. Nine static parameters belong to one
 * shared read-only instance. The nested parameter type serializes through
 * NinePositionsEdgeLabelModelParameterExtension and leaves out the model when it is that shared
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.GraphML;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.LabelModels
{
  [GraphML(Name = "NinePositionsEdgeLabelModel")]
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class NinePositionsEdgeLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider
  {
    /// <summary>
    /// Shared parameters for the nine positions. All are created in the static constructor around
    /// one SingletonInstance, so each of them reports that same instance as its Model, and that
    /// model rejects changes to Angle or Distance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "SourceAbove")]
    [CanonicalizedParameter]
    public static readonly ILabelModelParameter SourceAbove;
    [GraphML(Name = "CenterAbove")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanonicalizedParameter]
    public static readonly ILabelModelParameter CenterAbove;
    [GraphML(Name = "TargetAbove")]
    [CanonicalizedParameter]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter TargetAbove;
    [GraphML(Name = "SourceCentered")]
    [CanonicalizedParameter]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter SourceCentered;
    [CanonicalizedParameter]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "CenterCentered")]
    public static readonly ILabelModelParameter CenterCentered;
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "TargetCentered")]
    [CanonicalizedParameter]
    public static readonly ILabelModelParameter TargetCentered;
    [GraphML(Name = "SourceBelow")]
    [CanonicalizedParameter]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter SourceBelow;
    [GraphML(Name = "CenterBelow")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [CanonicalizedParameter]
    public static readonly ILabelModelParameter CenterBelow;
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "TargetBelow")]
    [CanonicalizedParameter]
    public static readonly ILabelModelParameter TargetBelow;
    /// <summary>
    /// Distance from the edge path. It is kept here rather than in the inner segment model because
    /// GetGeometry derives a clamped, signed value from it on every call.
    /// </summary>
    private double _distance;
    /// <summary>
    /// Inner model that does the work for the six source and target positions. Its Angle is this
    /// model's Angle, and its Distance is overwritten at the start of each GetGeometry call.
    /// </summary>
    private readonly EdgeSegmentLabelModel _labelOnEdgeAlongEdgeModel;
    /// <summary>
    /// The first three preset parameters are measured from the source and the last three from the
    /// target, one per side. All six use segment index 0 and ratio 0.0.
    /// </summary>
    private readonly ILabelModelParameter aboveSegmentModelParameter;
    private readonly ILabelModelParameter belowSegmentModelParameter;
    private readonly ILabelModelParameter onSegmentModelParameter;
    private readonly ILabelModelParameter aboveAlongSegmentModelParameter;
    private readonly ILabelModelParameter belowAlongSegmentModelParameter;
    private readonly ILabelModelParameter onAlongSegmentModelParameter;
    /// <summary>
    /// Parameter of a separate RotatedSliderEdgeLabelModel that serves the three center positions.
    /// Its model's Angle and Distance are set just before each use.
    /// </summary>
    private readonly ILabelModelParameter genericEdgeModelParameter;

    /// <summary>
    /// Runs once for the type. SingletonInstance's constructor chains to the default constructor,
    /// so the shared instance has distance 10 and angle 0.
    /// </summary>
    static NinePositionsEdgeLabelModel()
    {
      SingletonInstance instance = new SingletonInstance();
      SourceAbove = new NinePositionsEdgeLabelModelParameter(instance, Position.SourceAbove);
      CenterAbove = new NinePositionsEdgeLabelModelParameter(instance, Position.CenterAbove);
      TargetAbove = new NinePositionsEdgeLabelModelParameter(instance, Position.TargetAbove);
      SourceBelow = new NinePositionsEdgeLabelModelParameter(instance, Position.SourceBelow);
      CenterBelow = new NinePositionsEdgeLabelModelParameter(instance, Position.CenterBelow);
      TargetBelow = new NinePositionsEdgeLabelModelParameter(instance, Position.TargetBelow);
      SourceCentered = new NinePositionsEdgeLabelModelParameter(instance, Position.SourceCentered);
      CenterCentered = new NinePositionsEdgeLabelModelParameter(instance, Position.CenterCentered);
      TargetCentered = new NinePositionsEdgeLabelModelParameter(instance, Position.TargetCentered);
    }

    /// <summary>
    /// The defaults of 10 and 0 match the DefaultValue attributes on Distance and Angle.
    /// </summary>
    public NinePositionsEdgeLabelModel()
      : this(10.0, 0.0)
    {
    }

    /// <summary>
    /// The distance is kept in _distance and is also passed to the segment model, but GetGeometry
    /// overwrites the segment model's copy before each use. The angle goes only to the segment
    /// model.
    /// </summary>
    public NinePositionsEdgeLabelModel(double distance, double angle)
    {
      this._distance = distance;
      // Allows all three sides so that each of the six parameters below can pick its own side.
      this._labelOnEdgeAlongEdgeModel = new EdgeSegmentLabelModel(distance, 0.0, angle, false, EdgeSides.AboveEdge | EdgeSides.BelowEdge | EdgeSides.OnEdge);
      this.aboveSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromSource(0, 0.0, EdgeSides.AboveEdge);
      this.belowSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromSource(0, 0.0, EdgeSides.BelowEdge);
      this.onSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromSource(0, 0.0, EdgeSides.OnEdge);
      this.aboveAlongSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromTarget(0, 0.0, EdgeSides.AboveEdge);
      this.belowAlongSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromTarget(0, 0.0, EdgeSides.BelowEdge);
      this.onAlongSegmentModelParameter = this._labelOnEdgeAlongEdgeModel.CreateParameterFromTarget(0, 0.0, EdgeSides.OnEdge);
      this.genericEdgeModelParameter = new RotatedSliderEdgeLabelModel().CreateDefaultParameter();
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(0.0)]
    [GraphML(Name = "Angle")]
    public virtual double Angle
    {
      // The angle lives only in the inner segment model. GetGeometry copies it to the slider model
      // for the center positions.
      get => this._labelOnEdgeAlongEdgeModel.Angle;
      set => this._labelOnEdgeAlongEdgeModel.Angle = value;
    }

    [GraphML(Name = "Distance")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(10.0)]
    public virtual double Distance
    {
      get => this._distance;
      // Takes effect on the next GetGeometry call, which derives the inner distances from this
      // field.
      set => this._distance = value;
    }

    /// <summary>
    /// Reconfigures both inner models in place and then delegates, so the distance assignment must
    /// come before the delegating call. The label's owner must be an edge (or null), and the
    /// parameter must be this type's parameter, or the casts throw.
    /// </summary>
    public IOrientedRectangle GetGeometry(ILabel label, ILabelModelParameter parameter)
    {
      IEdge edge = (IEdge) label.Owner;
      if (edge == null)
        return OrientedRectangle.Empty;
      // An edge whose rendered path has no segments gets an empty rectangle and is never handed to
      // the inner models.
      if (edge.Style.Renderer.GetPathGeometry(edge, edge.Style).GetSegmentCount() == 0)
        return OrientedRectangle.Empty;
      NinePositionsEdgeLabelModelParameter modelParameter = (NinePositionsEdgeLabelModelParameter) parameter;
      // Derives the inner distance: at least 0.01 for the five listed positions, at most -0.01 for
      // CenterBelow, and 0 for the centered ones. With Distance 0, SourceAbove gets 0.01 and
      // CenterBelow gets -0.01. With Distance -5, SourceAbove still gets 0.01 and CenterBelow gets
      // Math.Min(-0.01, 5) = -0.01.
      switch (modelParameter.position)
      {
        case Position.SourceAbove:
        case Position.TargetAbove:
        case Position.CenterAbove:
        case Position.SourceBelow:
        case Position.TargetBelow:
          this._labelOnEdgeAlongEdgeModel.Distance = Math.Max(0.01, this._distance);
          break;
        case Position.CenterBelow:
          this._labelOnEdgeAlongEdgeModel.Distance = Math.Min(-0.01, -this._distance);
          break;
        default:
          this._labelOnEdgeAlongEdgeModel.Distance = 0.0;
          break;
      }
      // Source and target positions reuse the preset segment parameters, whose stored side selects
      // above, on or below.
      switch (modelParameter.position)
      {
        case Position.SourceAbove:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.aboveSegmentModelParameter);
        case Position.SourceCentered:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.onSegmentModelParameter);
        case Position.SourceBelow:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.belowSegmentModelParameter);
        case Position.TargetAbove:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.aboveAlongSegmentModelParameter);
        case Position.TargetCentered:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.onAlongSegmentModelParameter);
        case Position.TargetBelow:
          return ((ILabelModel) this._labelOnEdgeAlongEdgeModel).GetGeometry(label, this.belowAlongSegmentModelParameter);
        // Handles CenterAbove, CenterCentered, CenterBelow and any other value. The slider model
        // receives this model's angle and the distance just stored, so the three center positions
        // differ only in that distance being positive, negative or zero.
        default:
          RotatedSliderEdgeLabelModel centerModel = (RotatedSliderEdgeLabelModel) this.genericEdgeModelParameter.Model;
          centerModel.Angle = this.Angle;
          centerModel.Distance = this._labelOnEdgeAlongEdgeModel.Distance;
          return this.genericEdgeModelParameter.Model.GetGeometry(label, this.genericEdgeModelParameter);
      }
    }

    /// <summary>
    /// On the shared instance this returns the static CenterCentered field, through the overridden
    /// CreateParameter.
    /// </summary>
    public ILabelModelParameter CreateDefaultParameter() => this.CreateParameter(Position.CenterCentered);

    public virtual ILookup GetContext(ILabel label, ILabelModelParameter parameter) => Lookups.Empty;

    /// <summary>
    /// Ordinary instances return a new parameter each time. SingletonInstance overrides this to
    /// hand out the static fields instead.
    /// </summary>
    [CanonicalizedParameter]
    public virtual ILabelModelParameter CreateParameter(NinePositionsEdgeLabelModel.Position position) => (ILabelModelParameter) new NinePositionsEdgeLabelModelParameter(this, position);

    /// <summary>
    /// Offers this model as its own parameter provider and offers the default parameter finder. Any
    /// other type yields null.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      if (type == typeof (ILabelModelParameterProvider))
        return (object) this;
      if (type == typeof (ILabelModelParameterFinder))
        return (object) DefaultLabelModelParameterFinder.Instance;
      return (object) null;
    }

    /// <summary>
    /// Creates the parameters with the model argument, not with this instance, so asking for the
    /// shared instance yields the nine static fields. The order is source, center, target, each as
    /// above, centered, below. A model of any other type throws ArgumentException.
    /// </summary>
    public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
    {
      NinePositionsEdgeLabelModel edgeLabelModel = model as NinePositionsEdgeLabelModel;
      if (edgeLabelModel == null)
        throw new ArgumentException("Bad model instance");
      return (IEnumerable<ILabelModelParameter>) new List<ILabelModelParameter>()
      {
        edgeLabelModel.CreateParameter(Position.SourceAbove),
        edgeLabelModel.CreateParameter(Position.SourceCentered),
        edgeLabelModel.CreateParameter(Position.SourceBelow),
        edgeLabelModel.CreateParameter(Position.CenterAbove),
        edgeLabelModel.CreateParameter(Position.CenterCentered),
        edgeLabelModel.CreateParameter(Position.CenterBelow),
        edgeLabelModel.CreateParameter(Position.TargetAbove),
        edgeLabelModel.CreateParameter(Position.TargetCentered),
        edgeLabelModel.CreateParameter(Position.TargetBelow)
      };
    }

    /// <summary>
    /// Selected by each parameter and dispatched on in GetGeometry. Each member carries its own
    /// GraphML name.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [GraphML(Name = "NinePositionsEdgeLabelModelPosition")]
    public enum Position
    {
      [GraphML(Name = "SourceAbove")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      SourceAbove = 17, // 0x00000011
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      [GraphML(Name = "CenterAbove")]
      CenterAbove = 20, // 0x00000014
      [GraphML(Name = "TargetAbove")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      TargetAbove = 18, // 0x00000012
      [GraphML(Name = "SourceCentered")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      SourceCentered = 65, // 0x00000041
      [GraphML(Name = "CenterCentered")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      CenterCentered = 68, // 0x00000044
      [GraphML(Name = "TargetCentered")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      TargetCentered = 66, // 0x00000042
      [GraphML(Name = "SourceBelow")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      SourceBelow = 33, // 0x00000021
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      [GraphML(Name = "CenterBelow")]
      CenterBelow = 36, // 0x00000024
      [GraphML(Name = "TargetBelow")]
      [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      TargetBelow = 34, // 0x00000022
    }

    /// <summary>
    /// Read-only model behind the static parameters: setting Angle or Distance throws
    /// InvalidOperationException, so the shared parameters cannot be changed. GetGeometry still
    /// works on it because it writes the inner model's Distance directly, not through the Distance
    /// property.
    /// </summary>
    [DisplayName("NinePositionsEdgeLabelModel")]
    private class SingletonInstance : NinePositionsEdgeLabelModel
    {
      public override double Angle
      {
        get => base.Angle;
        set => throw new InvalidOperationException("Cannot change the angle of the shared static instance.");
      }

      public override double Distance
      {
        get => base.Distance;
        set => throw new InvalidOperationException("Cannot change the distance of the shared static instance.");
      }

      /// <summary>
      /// Maps each position to its static field, so no new parameter objects are created. An
      /// undefined enum value falls back to CenterCentered.
      /// </summary>
      public override ILabelModelParameter CreateParameter(NinePositionsEdgeLabelModel.Position position)
      {
        switch (position)
        {
          case Position.SourceAbove:
            return NinePositionsEdgeLabelModel.SourceAbove;
          case Position.TargetAbove:
            return NinePositionsEdgeLabelModel.TargetAbove;
          case Position.CenterAbove:
            return NinePositionsEdgeLabelModel.CenterAbove;
          case Position.SourceCentered:
            return NinePositionsEdgeLabelModel.SourceCentered;
          case Position.CenterCentered:
            return NinePositionsEdgeLabelModel.CenterCentered;
          case Position.TargetCentered:
            return NinePositionsEdgeLabelModel.TargetCentered;
          case Position.SourceBelow:
            return NinePositionsEdgeLabelModel.SourceBelow;
          case Position.CenterBelow:
            return NinePositionsEdgeLabelModel.CenterBelow;
          case Position.TargetBelow:
            return NinePositionsEdgeLabelModel.TargetBelow;
          default:
            return NinePositionsEdgeLabelModel.CenterCentered;
        }
      }
    }

    /// <summary>
    /// Pairs a model with a position. Both fields are readonly, and GetGeometry reads position
    /// directly, which is why that field is internal.
    /// </summary>
    [SingletonSerializationAttribute(ContainerTypes = new System.Type[] {typeof (NinePositionsEdgeLabelModel)})]
    private class NinePositionsEdgeLabelModelParameter : ILabelModelParameter, ICloneable, IModelParameterSerialization
    {
      private readonly NinePositionsEdgeLabelModel owner;
      internal readonly NinePositionsEdgeLabelModel.Position position;


      public NinePositionsEdgeLabelModelParameter(NinePositionsEdgeLabelModel owner, NinePositionsEdgeLabelModel.Position position)
      {
        this.owner = owner;
        this.position = position;
      }

      public ILabelModel Model => (ILabelModel) this.owner;

      // Only edge labels are supported, which matches the cast of the owner to IEdge in
      // GetGeometry.
      public bool Supports(ILabel label) => label.Owner is IEdge;

      // Returning the same object is enough, because the parameter cannot change after
      // construction.
      public object Clone() => (object) this;

      bool IModelParameterSerialization.ShouldSerialize(IModelParameterDecorator context, object container) => true;

      // The parameter is always serialized. The model is passed as null when it is the shared
      // instance, which is the Model of every static field, and the markup extension falls back to
      // that instance when it reads a null model.
      System.Windows.Markup.MarkupExtension IModelParameterSerialization.SerializeModelParameter(
        IModelParameterDecorator context,
        object container)
      {
        return (System.Windows.Markup.MarkupExtension) new Markup.Common.NinePositionsEdgeLabelModelParameterExtension(this.position, this.owner != NinePositionsEdgeLabelModel.SourceCentered.Model ? (ILabelModel) this.owner : (ILabelModel) null);
      }
    }
  }
}
