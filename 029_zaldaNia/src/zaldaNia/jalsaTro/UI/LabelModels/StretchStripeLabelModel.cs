namespace zaldaNia.jalsaTro.UI.LabelModels
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.jalsaTro.GraphML.Writer;
  using zaldaNia.jalsaTro.UI.Markup;
  using zaldaNia.jalsaTro.UI.Model;
  using zaldaNia.Support;
  using System;
  using System.Windows.Markup;
  using zaldaNia.Support.Extensions;
  using System.Reflection;

  /// <summary>
  /// A label model that places labels in the inset area on one of the four sides of a stripe.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The label is stretched along the side of the stripe, and its height is taken from the stripe's inset
  /// on that side, or from the label's preferred height if that inset is not positive.
  /// </para>
  /// <para>
  /// The <see cref="Insets"/> of this model shrink the label inside that area.
  /// </para>
  /// </remarks>
  [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
  public class StretchStripeLabelModel : ILabelModel, ILabelModelParameterProvider
  {
    /// <summary>
    /// Describes the position of the label.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
    public enum Position
    {
      /// <summary>
      /// Position the label in the top inset of the stripe.
      /// </summary>
      North,
      /// <summary>
      /// Position the label in the right inset of the stripe.
      /// </summary>
      East,
      /// <summary>
      /// Position the label in the bottom inset of the stripe.
      /// </summary>
      South,
      /// <summary>
      /// Position the label in the left inset of the stripe.
      /// </summary>
      West
    }

    /// <summary>
    /// The North position
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter North;

    /// <summary>
    /// The South position
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter South;

    /// <summary>
    /// The East position
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter East;

    /// <summary>
    /// The West position
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly ILabelModelParameter West;

    //The internally shared instance of StretchStripeLabelModel
    internal static readonly StretchStripeLabelModel SharedInstance;
    
    //The insets used for placing the label.
    private InsetsD insets;

    /// <summary>
    /// When true, the stripe's required insets are computed on each layout call instead of reading
    /// the stripe's own Insets value.
    /// </summary>
    private bool useActualInsets;
    
    static StretchStripeLabelModel()
    {
      // The shared instance must be created before the four parameters, because each of them keeps
      // a reference to it as its model.
      StretchStripeLabelModel model = SharedInstance = new StretchStripeLabelModel.SharedStretchStripeLabelModel();
      North = new StretchStripeLabelModel.StretchStripeLabelModelParameter(model, Position.North);
      East = new StretchStripeLabelModel.StretchStripeLabelModelParameter(model, Position.East);
      South = new StretchStripeLabelModel.StretchStripeLabelModelParameter(model, Position.South);
      West = new StretchStripeLabelModel.StretchStripeLabelModelParameter(model, Position.West);
    }

    /// <summary>
    /// Gets or sets the insets that are used to shrink the label inside its area.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public virtual InsetsD Insets
    {
      get
      {
        return insets;
      }
      set { insets = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance uses the insets computed for the stripe or the stripe's own insets.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if the insets computed for the stripe are used; otherwise, <c>false</c>.
    /// </value>
    /// <remarks>
    /// If <c>true</c>: The model uses the insets that are required by the owning stripe.
    /// If <c>false</c>: The model uses the <see cref="IStripe.Insets"/> of the owning stripe.
    /// </remarks>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public virtual bool UseActualInsets
    {
      get { return useActualInsets; }
      set { useActualInsets = value; }
    }

    /// <summary>
    /// Calculates the new layout for the given label using the given parameter and owner.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="label">The label.</param>
    /// <returns>A new layout for <paramref name="label" />.</returns>
    /// <seealso cref="CreateParameter(Position)"/>
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      // The cast throws when the parameter was created by another model type, so only parameters
      // of this model are accepted.
      StretchStripeLabelModel.StretchStripeLabelModelParameter stripeParameter = (StretchStripeLabelModel.StretchStripeLabelModelParameter) parameter;
      ILabelOwner owner = label.Owner;
      // The owner may be the stripe itself or may only provide one through lookup; when neither
      // yields a stripe, the owner is treated as a node.
      IStripe stripe = owner as IStripe ?? LookupExtensions.Get<IStripe>(owner);
      // Without a stripe, all layout insets are zero, so every side falls back to the label's
      // preferred height.
      InsetsD layoutInsets = stripe != null ? (UseActualInsets ? StripeExtensions.ComputeRequiredInsets(stripe) : stripe.Insets) : default(InsetsD);
      // This cast throws when the owner is neither a stripe nor a node.
      zaldaNia.Canvas.Geometry.IRectangle layout = stripe != null ? stripe.Layout : ((INode)owner).Layout;
      // The size of the inset on the chosen side sets the thickness of the label strip, and a
      // value of zero or less is replaced by the preferred label height. For example, a right
      // inset of 20 on a stripe at X 100 with width 300 gives a strip from X 380 to X 400.
      switch (stripeParameter.position)
      {
        case Position.East:
          {
            // The strip is the rightmost part of the layout, with its width equal to the right
            // inset.
            RectD rect = new RectD(
              layout.X + layout.Width - (layoutInsets.Right <= 0 ? label.PreferredSize.Height : layoutInsets.Right),
              layout.Y,
              (layoutInsets.Right <= 0.0d ? label.PreferredSize.Height : layoutInsets.Right),
              layout.Height);

            // The model's own left and right insets narrow the strip across its thickness; the
            // oriented rectangle uses this value as its height.
            double distance = rect.Width - (insets.Left + insets.Right);
            // The up vector (1, 0) turns the text by a quarter turn, so the rectangle's width runs
            // along the stripe height.
            return new OrientedRectangle2(
                rect.X + insets.Left,
                rect.Y + insets.Top,
                rect.Height - insets.VerticalInsets,
                distance,
                1, 0);
          }
        case Position.South:
          {
            // This strip starts at the bottom edge of the layout, so it lies below the stripe
            // rather than inside its bottom inset.
            RectD rect = new RectD(
              layout.X,
              layout.Y + layout.Height,
              layout.Width,
              layoutInsets.Bottom <= 0 ? label.PreferredSize.Height : layoutInsets.Bottom);

            // The label height is the strip thickness minus the model's top and bottom insets. For
            // example, a strip of 20 with insets of 2 on every side gives a label 16 high.
            double distance = rect.Height - insets.VerticalInsets;
            // With the up vector (0, -1), the anchor is the lower left corner of the label, and
            // here that corner is placed the bottom inset above the strip's top edge.
            return new OrientedRectangle2(
                rect.X + insets.Left,
                rect.Y - insets.Bottom,
                rect.Width - insets.HorizontalInsets,
                distance,
                0, -1);
          }
        case Position.West:
          {
            // The X value is the left inset added to the layout X, and the Y value is the bottom
            // of the layout. With the up vector (-1, 0), the anchor is on the bottom and the text
            // reads upward.
            RectD rect = new RectD(
              layout.X + (layoutInsets.Left <= 0 ? label.PreferredSize.Height : layoutInsets.Left),
              layout.Y + layout.Height,
              layoutInsets.Left <= 0 ? label.PreferredSize.Height : layoutInsets.Left,
              layout.Height);

            // As with East, the model's left and right insets narrow the strip across its
            // thickness.
            double distance = rect.Width - (insets.Left + insets.Right);
            return new OrientedRectangle2(
                rect.X + insets.Left,
                rect.Y - insets.Bottom,
                rect.Height - insets.VerticalInsets,
                distance,
                -1, 0);
          }
        case Position.North:
          {
            // The strip is the top part of the layout, with its height equal to the top inset.
            RectD rect = new RectD(
              layout.X,
              layout.Y,
              layout.Width,
              layoutInsets.Top <= 0 ? label.PreferredSize.Height : layoutInsets.Top);

            // For example, a top inset of 30 with model insets of 5 on every side gives a label 20
            // high whose bottom edge sits 25 below the layout top.
            double distance = rect.Height - insets.VerticalInsets;
            // With the up vector (0, -1), the anchor is the lower left corner, so the Y value is
            // moved down by the label height plus the top inset.
            return new OrientedRectangle2(
                rect.X + insets.Left,
                rect.Y + distance + insets.Top,
                rect.Width - insets.HorizontalInsets,
                distance,
                0, -1);
          }
        // This branch runs only for a position value outside the four named members, and it fills
        // the layout area that lies inside all of the insets.
        default:
          return new OrientedRectangle2(
            layout.X + layoutInsets.Left,
            layout.Y + layout.Height - layoutInsets.Bottom,
            layout.Width - (layoutInsets.Left + layoutInsets.Right),
            layout.Height - (layoutInsets.Top + layoutInsets.Bottom),
            0,
            -1);
      }
    }

    /// <summary>
    /// Creates a model parameter suitable to be used with this model.
    /// </summary>
    /// <returns>
    /// A template parameter that can be used with this model.
    /// </returns>
    public virtual ILabelModelParameter CreateParameter2()
    {
      return new StretchStripeLabelModel.StretchStripeLabelModelParameter(this, Position.North);
    }

    /// <summary>
    /// Returns a <see cref="ILookupSource"/> for the given <paramref name="label"/> and <paramref name="parameter"/>
    /// where the candidate descriptor can be looked up.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// A context that can be queried for a candidate descriptor.
    /// </returns>
    public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
    {
      // Candidate descriptors are offered only for parameters created by this model; any other
      // parameter gets an empty context.
      if (parameter.Model != this)
      {
        return Lookups.Empty;
      }
      return LabelCandidateDescriptor.InternalDescriptorLookup;
    }

    /// <summary>
    /// Creates a <see cref="ILabelModelParameter"/> instance for the specified <paramref name="position"/>.
    /// </summary>
    /// <param name="position">The position the parameter should refer to.</param>
    /// <returns>
    /// A new parameter instance suitable for use with this model instance.
    /// </returns>
    public virtual ILabelModelParameter CreateParameter(Position position)
    {
      return new StretchStripeLabelModel.StretchStripeLabelModelParameter(this, position);
    }

    #region Lookup

    /// <summary>
    /// Returns an implementation of the requested <paramref name="type"/>.
    /// </summary>
    /// <param name="type">The type of the requested implementation.</param>
    /// <returns>
    /// An implementation of <paramref name="type"/>, or null if this model provides none.
    /// </returns>
    public virtual object Lookup(Type type)
    {
      if (type == typeof(ILabelModelParameterProvider))
      {
        return this;
      }
      else if (type == typeof(ILabelParameterFactory))
      {
        return NearestParameterFinder.Instance;
      }
      else if (type == typeof(ILabelCandidateProvider))
      {
        return LabelCandidateDescriptorProvider.InternalDescriptorProvider;
      }
      return null;
    }
    #endregion

    #region ILabelModel Members

    /// <summary>
    /// Gets an enumerator that will return a set of predefined model parameters for the given label.
    /// </summary>
    /// <param name="label">The label to get the parameters for.</param>
    /// <param name="labelModel">The label model.</param>
    /// <returns>
    /// An instance of an enumerable that will return a set of predefined model parameters.
    /// </returns>
    public virtual IEnumerable<ILabelModelParameter> GetParameters(ILabel label, ILabelModel labelModel)
    {
      // The cast throws when the given model is not a StretchStripeLabelModel. The parameters are
      // created through that model, so a shared model returns its four static instances.
      StretchStripeLabelModel model = (StretchStripeLabelModel) labelModel;
      IList<ILabelModelParameter> parameters = new List<ILabelModelParameter>();
      parameters.Add(model.CreateParameter(Position.North));
      parameters.Add(model.CreateParameter(Position.South));
      parameters.Add(model.CreateParameter(Position.East));
      parameters.Add(model.CreateParameter(Position.West));
      return parameters;
    }

    #endregion

    /// <summary>
    /// This subclass backs the static parameters, so its settings are fixed and its factory methods
    /// return those static instances rather than new ones.
    /// </summary>
    [DisplayName("StretchedStripeLabelModel")]
    private class SharedStretchStripeLabelModel : StretchStripeLabelModel
    {
      public override bool UseActualInsets
      {
        get { return base.UseActualInsets; }
        // Changes are rejected because every holder of the static North, East, South and West
        // parameters would be affected.
        set { throw new InvalidOperationException("Cannot change the insets of the shared static instance."); }
      }

      public override InsetsD Insets
      {
        get { return base.Insets; }
        set { throw new InvalidOperationException("Cannot change the insets of the shared static instance."); }
      }

      /// <summary>
      /// Creates a model parameter suitable to be used with this model.
      /// </summary>
      /// <returns>
      /// A template parameter that can be used with this model.
      /// </returns>
      public override ILabelModelParameter CreateParameter2()
      {
        return StretchStripeLabelModel.North;
      }

      /// <summary>
      /// Creates a <see cref="ILabelModelParameter"/> instance for the specified <paramref name="position"/>.
      /// </summary>
      /// <param name="position">The position the parameter should refer to.</param>
      /// <returns>
      /// A new parameter instance suitable for use with this model instance.
      /// </returns>
      public override ILabelModelParameter CreateParameter(Position position)
      {
        switch (position)
        {
          case Position.South:
            return StretchStripeLabelModel.South;
          case Position.East:
            return StretchStripeLabelModel.East;
          case Position.West:
            return StretchStripeLabelModel.West;
          default:
            // North also covers any position value that is not one of the named members.
            return StretchStripeLabelModel.North;
        }
      }
    }
    
    /// <summary>
    /// Each parameter belongs to one model and one position and cannot be changed afterwards, which
    /// is why Clone can return the same instance.
    /// </summary>
    [SingletonSerialization(ContainerTypes = new[] { typeof(StretchStripeLabelModel) })]
    internal class StretchStripeLabelModelParameter : ILabelModelParameter, IMarkupProvider
    {
      private readonly StretchStripeLabelModel model;
      internal readonly Position position;

      public StretchStripeLabelModelParameter(StretchStripeLabelModel model, Position position)
      {
        this.model = model;
        this.position = position;
      }

      /// <summary>
      /// Gets the <see cref="ILabelModel"/> instance this parameter instance belongs to.
      /// </summary>
      /// <value></value>
      /// <returns>
      /// The <see cref="ILabelModel"/> instance this parameter instance belongs to.
      /// </returns>
      public ILabelModel Model
      {
        get { return model; }
      }

      /// <summary>
      /// Determines whether the given <paramref name="label"/> can use this instance.
      /// </summary>
      /// <returns>
      /// Returns <code>true</code> if the owner of the given <paramref name="label"/> is a stripe, otherwise <code>false</code>.
      /// </returns>
      public bool Supports(ILabel label)
      {
        // This returns true only when the owner is itself a stripe; an owner that only provides a
        // stripe through lookup is not supported, even though GetGeometry can handle it.
        return label.Owner is IStripe;
      }

      /// <summary>
      /// Returns this instance, since it is immutable.
      /// </summary>
      public object Clone()
      {
        return this;
      }

      /// <summary>
      /// Returns a string representation of this instance.
      /// </summary>
      /// <remarks>
      /// This implementation returns the position.
      /// </remarks>
      public override string ToString()
      {
        return position.ToString();
      }

      /// <summary>
      /// Returns a <see cref="MarkupExtension"/> that can provide the values
      /// for this object in XAML markup.
      /// </summary>
      /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
      /// <returns>
      /// A MarkupExtension to return values for this object.
      /// </returns>
      public MarkupExtension ProvideExtension(System.ComponentModel.ITypeDescriptorContext serviceProvider)
      {
        // The markup keeps both the position and the model, so the model's insets settings go
        // through serialization.
        return new StretchStripeLabelModelParameterExtension(position, model);
      }
    }
  }
}
