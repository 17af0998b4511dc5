namespace zaldaNia.jalsaTro.UI.LabelModels
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Reflection;
  using System.Windows.Markup;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Support;
  using zaldaNia.jalsaTro.GraphML.Writer;
  using zaldaNia.jalsaTro.UI.Markup;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// A simple <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModel"/> implementation, that allows to place labels
  /// to the nine prominent positions given by the <see cref="P:NinePositionsEdgeLabelModel.Position"/> enum.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class NinePositionsEdgeLabelModel : ILabelModel, ILabelModelParameterProvider
  {
    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.SourceAbove"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter SourceAbove;

    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.CenterAbove"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter CenterAbove;
    
    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.TargetAbove"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter TargetAbove;

    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.SourceCentered"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter SourceCentered;

    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.CenterCentered"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter CenterCentered;
    
    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.TargetCentered"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter TargetCentered;

    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.SourceBelow"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter SourceBelow;

    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.CenterBelow"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter CenterBelow;
    
    /// <summary>
    /// Pre-allocated instance of a <see cref="P:NinePositionsEdgeLabelModel.TargetBelow"/> label model parameter.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter TargetBelow;

    /// <summary>
    /// Stored here rather than on the underlying slider model, because GetBounds overwrites the
    /// slider model's Distance with a signed value for each call; this field keeps the unsigned
    /// user value.
    /// </summary>
    private double distance;
    /// <summary>
    /// Shared by every parameter of this model and mutated by GetBounds, so bounds for one
    /// parameter must be computed before another call changes its Distance.
    /// </summary>
    private readonly RotatedSliderEdgeLabelModel underlyingModel;
    private readonly ILabelModelParameter sourceParameter;
    private readonly ILabelModelParameter targetParameter;
    private readonly ILabelModelParameter positionParameter;

    /// <summary>
    /// Overridden <see cref="T:NinePositionsEdgeLabelModel"/>, because we cannot change the angle and distance of the shared static instance.
    /// </summary>
    [DisplayName("NinePositionsEdgeLabelModel")]
    private class SharedPositionModel : NinePositionsEdgeLabelModel
    {
      #region ILabelModel Members

      /// <summary>
      /// Gets the angle of the underlying <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.SliderEdgeLabelModel"/>.
      /// </summary>
      /// <exception cref="T:InvalidOperationException">In every case, because the setter is cannot be used for the shared static instance.</exception>
      public override double Angle {
        get {
          return base.Angle;
        }
        set {
          throw new InvalidOperationException("Cannot change the angle of the shared static instance.");
        }
      }

      /// <summary>
      /// Gets or sets the distance of the label to the edge in label direction. 
      /// </summary>
      /// <exception cref="T:InvalidOperationException">In every case, because the setter is cannot be used for the shared static instance.</exception>
      public override double Distance {
        get {
          return base.Distance;
        }
        set {
          throw new InvalidOperationException("Cannot change the distance of the shared static instance.");
        }
      }
      #endregion

      /// <summary>
      /// Creates an <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> instance for the shared static instance.
      /// </summary>
      /// <param name="position">The position for the parameter.</param>
      /// <returns>new <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> using the appropriate shared static instance for this position.</returns>
      public override ILabelModelParameter CreateParameter(Position position)
      {
        // Single flags and partial combinations are mapped to a full position. Any value not
        // listed, including invalid combinations, falls back to CenterCentered, so the result is
        // always one of the nine statics.
        switch (position) {
          case Position.Source:
          case Position.SourceCentered:
            return SourceCentered;
          case Position.Above:
          case Position.CenterAbove:
            return CenterAbove;
          case Position.SourceAbove:
            return SourceAbove;
          case Position.TargetAbove:
            return TargetAbove;
          case Position.Target:
          case Position.TargetCentered:
            return TargetCentered;
          // Source and Target together count as center. The side bit in this case is dropped here
          // and the label is placed on the line.
          case Position.Source | Position.Target | Position.Above:
            return CenterCentered;
          case Position.Below:
          case Position.CenterBelow:
            return CenterBelow;
          case Position.SourceBelow:
            return SourceBelow;
          case Position.TargetBelow:
            return TargetBelow;
          case Position.Center:
          case Position.Centered:
          case Position.Source | Position.Target:
          case Position.Source | Position.Target | Position.Centered:
          case Position.CenterCentered:
            return CenterCentered;
          case Position.Source | Position.Target | Position.Below:
            return CenterCentered;
          default:
            return CenterCentered;
        }
      }
    }

    /// <summary>
    /// Specifies the allowed positions, which are represented by this model.
    /// </summary>
    /// <remarks>
    /// The nine positions are combined from a source-center-target flag and an above-centered-below flag.
    /// </remarks>
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
    [Flags]
    public enum Position {
      /// <summary>
      /// Place above the edge, oriented with the path
      /// </summary>
      SourceAbove = Source | Above,

      /// <summary>
      /// Place above the edge, centered on the path
      /// </summary>
      CenterAbove = Center | Above,

      /// <summary>
      /// Place above the edge, oriented with the path
      /// </summary>
      TargetAbove = Target | Above,

      /// <summary>
      /// Place on the edge, oriented with the path
      /// </summary>
      SourceCentered = Source | Centered,

      /// <summary>
      /// Place on the edge, centered on the path
      /// </summary>
      CenterCentered = Center | Centered,

      /// <summary>
      /// Place on the edge, oriented with the path
      /// </summary>
      TargetCentered = Target | Centered,

      /// <summary>
      /// Place below the edge, oriented with the path
      /// </summary>
      SourceBelow = Source | Below,

      /// <summary>
      /// Place below the edge, centered on the path
      /// </summary>
      CenterBelow = Center | Below,

      /// <summary>
      /// Place below the edge, oriented with the path
      /// </summary>
      TargetBelow = Target | Below,

      /// <summary>
      /// Bit mask indicating the possible above-centered-below positions.
      /// </summary>
      AboveCenteredBelowMask = Above | Centered | Below,

      /// <summary>
      /// Bit mask indicating the possible source-center-target positions.
      /// </summary>
      SourceCenterTargetMask = Source | Center | Target,

      /// <summary>
      /// Indicating the source position, used as a flag to be combined with other flags. 
      /// </summary>
      Source = 0x0001,

      /// <summary>
      /// Indicating the center position, used as a flag to be combined with other flags.
      /// </summary>
      Center = 0x0004,

      /// <summary>
      /// Indicating the target position, used as a flag to be combined with other flags.
      /// </summary>
      Target = 0x0002,

      /// <summary>
      /// Indicating the above position, used as a flag to be combined with other flags.
      /// </summary>
      Above = 0x0010,

      /// <summary>
      /// Indicating the centered position, used as a flag to be combined with other flags.
      /// </summary>
      Centered = 0x0040,

      /// <summary>
      /// Indicating the below position, used as a flag to be combined with other flags.
      /// </summary>
      Below = 0x0020,
    }

    /// <summary>
    /// Initialize the static instances.
    /// </summary>
    static NinePositionsEdgeLabelModel()
    {
      // One frozen model backs all nine static parameters. Its setters throw, so the statics
      // cannot change the placement of labels that share them.
      var nonSharedModel = new SharedPositionModel();
      SourceAbove = new PositionParameter(nonSharedModel, Position.SourceAbove);
      CenterAbove = new PositionParameter(nonSharedModel, Position.CenterAbove);
      TargetAbove = new PositionParameter(nonSharedModel, Position.TargetAbove);
      SourceBelow = new PositionParameter(nonSharedModel, Position.SourceBelow);
      CenterBelow = new PositionParameter(nonSharedModel, Position.CenterBelow);
      TargetBelow = new PositionParameter(nonSharedModel, Position.TargetBelow);
      SourceCentered = new PositionParameter(nonSharedModel, Position.SourceCentered);
      CenterCentered = new PositionParameter(nonSharedModel, Position.CenterCentered);
      TargetCentered = new PositionParameter(nonSharedModel, Position.TargetCentered);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:NinePositionsEdgeLabelModel">NinePositionsEdgeLabelModel</see> class.
    /// </summary>
    public NinePositionsEdgeLabelModel() : this(10, 0) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:NinePositionsEdgeLabelModel">NinePositionsEdgeLabelModel</see> class.
    /// </summary>
    /// <param name="distance">The absolute value of the distance of the label to the edge in label direction.</param>
    /// <param name="angle">The rotation angle of the label.</param>
    public NinePositionsEdgeLabelModel(double distance, double angle)
    {
      this.distance = distance;

      underlyingModel = new RotatedSliderEdgeLabelModel(distance, angle, false, false);

      // Segment 0 at ratio 0 gives a label at the very start of the first segment, measured from
      // the source.
      sourceParameter = underlyingModel.CreateSliderRatioParameter(0, 0);
      // Segment 0 at ratio 0 counted from the target gives a label at the very end of the path.
      targetParameter = underlyingModel.CreateFromTargetSliderRatioParameter(0, 0);
      // The center parameter uses its own model, whose angle and distance are copied from this
      // model in GetBounds just before each use.
      positionParameter = new RotatedCenterEdgeLabelModel(distance, angle).CreateCenterRatioParameter();
    }

    #region ILabelModel Members

    /// <summary>
    /// Gets or sets the rotation angle, to use for the model.
    /// </summary>
    /// <value>This also sets the angle used for parameters at the source or target position.</value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(0d)]
    public virtual double Angle {
      // The angle is stored only on the slider model. The center model receives it in GetBounds.
      get { return underlyingModel.Angle; }
      set { underlyingModel.Angle = value; }
    }

    /// <summary>
    /// Gets or sets the distance of the label to the edge in label direction. 
    /// </summary>
    /// <value>Distance measured as length of the offset from the anchor point.</value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(10d)]
    public virtual double Distance {
      get { return distance; }
      set { distance = value; }
    }

    /// <summary>
    /// Creates a new <see cref="T:zaldaNia.Canvas.Geometry.IOrientedAnchor"/> that represents the bounds of the given label with the given
    /// parameter according to this model.
    /// </summary>
    /// <param name="parameter">The parameter that is used to calculate the bounds.</param>
    /// <param name="label">The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel"/> describes the label which bounds are to be calculated.</param>
    /// <returns>The bounds of the label.</returns>
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      // The cast throws for parameters this model did not create, so only a PositionParameter may
      // be passed in.
      var param = (PositionParameter)parameter;
      // Only the above-centered-below bits decide the side; the source-center-target bits are
      // handled in the next switch.
      switch (param.position & Position.AboveCenteredBelowMask) {
          case Position.Above:
            // The floor of 0.01 keeps Above on the positive side even when Distance is zero or
            // negative, so above and below never fall on the same spot. With Distance 10 the
            // offset is 10; with Distance 0 it is 0.01.
            underlyingModel.Distance = Math.Max(0.01, distance);
            break;
          default:
          // A position with no side bit, or with several side bits, ends up here and is placed on
          // the line.
          case Position.Centered:
            underlyingModel.Distance = 0;
            break;
          case Position.Below:
            // This mirrors Above: Distance 10 gives -10, and Distance 0 or less gives -0.01, so
            // the label always stays on the negative side.
            underlyingModel.Distance = Math.Min(-0.01, -distance);
            break;
      }
      // Source and Target return early. Center, no bit at all, or a mix such as Source|Target all
      // fall through to the center model.
      switch (param.position & Position.SourceCenterTargetMask) {
          case Position.Source:
            return underlyingModel.GetGeometry(sourceParameter, label);
          case Position.Target:
            return underlyingModel.GetGeometry(targetParameter, label);
      }
      ((RotatedCenterEdgeLabelModel) positionParameter.Model).SetAngle(Angle);
      ((RotatedCenterEdgeLabelModel) positionParameter.Model).SetDistance(underlyingModel.Distance);
      return positionParameter.Model.GetGeometry(positionParameter, label);
    }

    /// <summary>
    /// Creates a <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> that is preset to place label to the edge's center,
    /// which is also the default position for a label.
    /// </summary>
    /// <returns>An <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> instance that represents the edge's center position.</returns>
    public ILabelModelParameter CreateParameter2()
    {
      // A new parameter is created each time, except on the shared model, which returns its
      // pre-allocated CenterCentered.
      return CreateParameter(Position.CenterCentered);
    }

    #endregion

    #region IInfoLookup Members

    /// <summary>
    /// Retrieves an <see cref="T:zaldaNia.Support.ILookupSource"/> instance for the given label and parameter that provides arbitrary information.
    /// </summary>
    /// <param name="label">The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel">ILabel</see> which <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter">parameter</see> should be queried.</param>
    /// <param name="parameter">The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter">parameter</see> to query.</param>
    /// <returns>an empty context, since this has no information.</returns>
    public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
    {
      return Lookups.Empty;
    }

    #endregion

    #region ILabelModelParameterProvider Members

    /// <summary>
    /// Creates a parameter for the specified position.
    /// </summary>
    /// <param name="position">The specified position.</param>
    /// <returns>A new <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> for the specified position.</returns>
    public virtual ILabelModelParameter CreateParameter(Position position)
    {
      // The parameter keeps a reference to this instance, so later changes to Angle or Distance
      // affect the labels that already use it.
      return new PositionParameter(this, position);
    }
    #endregion

    #region IInfoLookup Members

    /// <summary>
    /// Retrieves an instance of the given type for this object.
    /// </summary>
    /// <remarks>
    /// We use this to provide this instance as parameter provider and a shared parameter finder.
    /// </remarks>
    /// <param name="type">The type to retrieve.</param>
    /// <returns>An instance of the given type or <see langword="null"/> if no such instance is available.</returns>
    public virtual object Lookup(Type type)
    {
      if (type == typeof(ILabelModelParameterProvider)) {
        return this;
      }
      if (type == typeof(ILabelParameterFactory)) {
        // The same finder object is returned for every model instance.
        return NearestParameterFinder.Instance;
      }
      return null;
    }
    #endregion

    #region ILabelModelParameterProvider Members

    /// <summary>
    /// Gets the edge label model parameters for the given label-model pair.
    /// </summary>
    /// <remarks>The current implementation returns nine predefined parameters:
    /// source, target, center position.</remarks>
    /// <param name="label">The label that uses the given model.</param>
    /// <param name="model">The edge label model to obtain a parameter for.</param>
    /// <returns>An enumeration of parameters which can be used to layout the label.</returns>
    public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel model)
    {
      // The check is on the type only, so subclasses such as the shared model are accepted and
      // give their own parameters.
      if (!(model is NinePositionsEdgeLabelModel)) {
        throw new ArgumentException("Bad model instance");
      }
      NinePositionsEdgeLabelModel slm = (NinePositionsEdgeLabelModel)model;
      // The order is source, center and target, each above, on and below the line, so callers that
      // take candidates in sequence see this order.
      return new List<ILabelModelParameter>() { slm.CreateParameter(Position.SourceAbove),
                                                    slm.CreateParameter(Position.SourceCentered),
                                                    slm.CreateParameter(Position.SourceBelow),
                                                    slm.CreateParameter(Position.CenterAbove),
                                                    slm.CreateParameter(Position.CenterCentered),
                                                    slm.CreateParameter(Position.CenterBelow),
                                                    slm.CreateParameter(Position.TargetAbove),
                                                    slm.CreateParameter(Position.TargetCentered),
                                                    slm.CreateParameter(Position.TargetBelow)};
    }
    #endregion

    /// <summary>
    /// Local implementation of a <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> that stores
    /// the position within the owning model.
    /// </summary>
    [SingletonSerialization(ContainerTypes = new[] { typeof(NinePositionsEdgeLabelModel)})]
    private class PositionParameter : ILabelModelParameter, IMarkupProvider {
      private readonly NinePositionsEdgeLabelModel model;
      internal readonly Position position;

      /// <summary>
      /// Initializes a new instance of the <see cref="T:PositionParameter"/> class.
      /// </summary>
      /// <param name="owner">The owner.</param>
      /// <param name="p">The position.</param>
      public PositionParameter(NinePositionsEdgeLabelModel owner, Position p) {
        model = owner;
        position = p;
      }

      #region ILabelModelParameter Members

      /// <summary>
      /// Returns the owning <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModel"/>.
      /// </summary>
      /// <value>The owner.</value>
      public ILabelModel Model {
        get { return model; }
      }

      /// <summary>
      /// Specifies whether this parameter can be used for the given <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel"/>.
      /// </summary>
      /// <param name="label">The <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel">ILabel</see> a <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter">parameter</see> will be created for.</param>
      /// <returns><see langword="true">true</see> iff the given <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabel"/> is owned by an <see cref="T:zaldaNia.jalsaTro.UI.Model.IEdge"/>.</returns>
      public bool Supports(ILabel label)
      {
        // Any label whose owner is not an edge is rejected, whatever its position.
        return label.Owner is IEdge;
      }

      /// <summary>
      /// Returns a clone of this <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> instance.
      /// </summary>
      /// <returns>itself as it is an immutable object.</returns>
      public object Clone() {
        // Returning the same instance is valid only because both fields are readonly.
        return this;
      }
      #endregion

      #region Implementation of IMarkupProvider

      MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context) {
        var position = this.position;
        // Comparing with the shared model's identity means a parameter of the frozen static model
        // is written as a null model, which selects the static instance. A parameter from any
        // other model also writes out its owner.
        var localModel = Model != SourceCentered.Model ? Model : null;

        return new NinePositionsEdgeLabelParameterExtension(position, localModel);
      }
      #endregion

    }
  }
}
