using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Support;

namespace zaldaNia.Graph.LabelModels
{
  /// <summary>
  /// Layout style for node labels that are placed over the node's layout.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [GraphML(Name = "InteriorLabelModel")]
  public class InteriorLabelModel : ILabelModel, ILookup, ILabelModelParameterProvider
  {
    /// <summary>
    /// Spot identifier for the label position relative to the node layout.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [GraphML(Name = "InteriorLabelModelPosition")]
    public enum Position
    {
      /// <summary>
      /// North oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "North")]
      North,

      /// <summary>
      /// East oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "East")]
      East,

      /// <summary>
      /// South oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "South")]
      South,

      /// <summary>
      /// West oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "West")]
      West,

      /// <summary>
      /// North-east oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "NorthEast")]
      NorthEast,

      /// <summary>
      /// South-east oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "SouthEast")]
      SouthEast,

      /// <summary>
      /// North-west oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "NorthWest")]
      NorthWest,

      /// <summary>
      /// South-west oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "SouthWest")]
      SouthWest,

      /// <summary>
      /// Center oriented.
      /// </summary>
      [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      [GraphML(Name = "Center")]
      Center
    }

    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's north.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "North")]
    public static readonly ILabelModelParameter North;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's east.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "East")]
    public static readonly ILabelModelParameter East;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's south.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "South")]
    public static readonly ILabelModelParameter South;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's south-east.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "SouthEast")]
    public static readonly ILabelModelParameter SouthEast;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's south-west.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "SouthWest")]
    public static readonly ILabelModelParameter SouthWest;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's west.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "West")]
    public static readonly ILabelModelParameter West;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's north-east.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "NorthEast")]
    public static readonly ILabelModelParameter NorthEast;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's north-west.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "NorthWest")]
    public static readonly ILabelModelParameter NorthWest;
    /// <summary>
    /// Convenience property returning a <see cref="ILabelModelParameter"/> to place a label at the node layout's center.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "Center")]
    public static readonly ILabelModelParameter Center;

    /// <summary>
    /// Backs the shared static parameters; a single instance serves every static parameter, so its
    /// state must never change.
    /// </summary>
    [DisplayName("InteriorLabelModel")]
    private class StaticInstance : InteriorLabelModel
    {
      /// <summary>
      /// Insets are fixed at zero for this instance, because every static parameter refers to it
      /// and a change would move all labels using them.
      /// </summary>
      public override InsetsD Insets {
        get { return base.Insets; }
        set { throw new InvalidOperationException("Cannot change the insets of the shared static instance."); }
      }

      public override ILabelModelParameter GetDefaultParameter()
      {
        return North;
      }

      /// <summary>
      /// Returns the shared static parameters instead of new ones, so a parameter created here
      /// compares equal by reference to the matching static field; unknown values fall back to
      /// North.
      /// </summary>
      public override ILabelModelParameter CreateParameter(Position position)
      {
        switch (position) {
          case Position.NorthWest:
            return NorthWest;
          case Position.NorthEast:
            return NorthEast;
          case Position.North:
            return North;
          case Position.SouthWest:
            return SouthWest;
          case Position.SouthEast:
            return SouthEast;
          case Position.Center:
            return Center;
          case Position.South:
            return South;
          case Position.East:
            return East;
          case Position.West:
            return West;
          default:
            return North;
        }
      }
    }

    /// <summary>
    /// The same parameter object may be shared by many labels; it is immutable apart from the
    /// owner's scratch parameter, so Clone can return itself.
    /// </summary>
    [GraphML.SingletonSerialization(ContainerTypes = new[] { typeof(InteriorLabelModel) })]
    private class LayoutParameterImpl : ILabelModelParameter, ICloneable, IMarkupExtensionConverter
    {
      private readonly InteriorLabelModel owner;

      internal readonly Position position;

      public LayoutParameterImpl(InteriorLabelModel owner, Position position)
      {
        this.owner = owner;
        this.position = position;
      }

      public ILabelModel LabelModel
      {
        get { return owner; }
      }
      // Delegates to the owner's free parameter, so the answer depends on whatever parameters that
      // scratch object holds at the time.
      public bool IsCanonicalParameter(ILabel label)
      {
        return owner.freeLayoutParameter.IsCanonicalParameter(label);
      }

      public object Clone()
      {
        return this;
      }

      public override string ToString()
      {
        return position.ToString();
      }

      bool IMarkupExtensionConverter.CanConvert(IWriterContext context, object value)
      {
        return true;
      }

      // Writes the position together with the owning model, so a model with non-default insets is
      // kept when the markup is read back.
      MarkupExtension IMarkupExtensionConverter.Convert(IWriterContext context, object value)
      {
        return new Markup.Common.InteriorLabelModelParameterExtension(position, owner);
      }
    }

    private InsetsD insets;

    /// <summary>
    /// Scratch parameter reused on every layout call; GetLabelLayout overwrites it first, so calls
    /// on one model must not overlap across threads.
    /// </summary>
    private readonly FreeNodeLabelModel.LayoutParameterImpl freeLayoutParameter;

    /// <summary>
    /// The static parameters are created after the StaticInstance they refer to, so their
    /// LabelModel is never null.
    /// </summary>
    static InteriorLabelModel()
    {
      StaticInstance innerInstance = new StaticInstance();
      North = new LayoutParameterImpl(innerInstance, Position.North);
      NorthEast = new LayoutParameterImpl(innerInstance, Position.NorthEast);
      NorthWest = new LayoutParameterImpl(innerInstance, Position.NorthWest);

      East = new LayoutParameterImpl(innerInstance, Position.East);
      South = new LayoutParameterImpl(innerInstance, Position.South);
      West = new LayoutParameterImpl(innerInstance, Position.West);
      SouthEast = new LayoutParameterImpl(innerInstance, Position.SouthEast);
      SouthWest = new LayoutParameterImpl(innerInstance, Position.SouthWest);
      Center = new LayoutParameterImpl(innerInstance, Position.Center);
    }

    /// <summary>
    /// Instantiates a new model that is suitable for most <see cref="INode"/>s.
    /// </summary>
    public InteriorLabelModel()
    {
      // All ratios and offsets start at zero; they only become meaningful once GetLabelLayout sets
      // them for a position.
      this.freeLayoutParameter = new FreeNodeLabelModel.LayoutParameterImpl(new FreeNodeLabelModel(), 0, 0, 0, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Gets or sets the distances that are reserved to the sides of this label model.
    /// </summary>
    [GraphML(Name = "Insets")]
    [DefaultValue(typeof (InsetsD), "0")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual InsetsD Insets {
      get { return insets; }
      set { insets = value; }
    }

    /// <summary>
    /// Calculates the location and size of the actual text element that represents the label based on the
    /// layout model.
    /// </summary>
    public OrientedRectangle GetLabelLayout(ILabel label, ILabelModelParameter layoutParameter)
    {
      // Each case sets a label anchor ratio and a node anchor ratio that are equal, plus an inward
      // offset taken from the insets. For East with Right = 5, the label's right-middle point sits
      // 5 units left of the node's right-middle point. A parameter of another type fails this
      // cast.
      switch (((LayoutParameterImpl)layoutParameter).position) {
        case Position.North:
          freeLayoutParameter.SetParameters(0.5, 0, 0, insets.Top, 0.5, 0, 0, 0, 0);
          break;
        case Position.East:
          freeLayoutParameter.SetParameters(1, 0.5, -insets.Right, 0, 1, 0.5, 0, 0, 0);
          break;
        case Position.South:
          freeLayoutParameter.SetParameters(0.5, 1, 0, -insets.Bottom, 0.5, 1, 0, 0, 0);
          break;
        case Position.West:
          freeLayoutParameter.SetParameters(0, 0.5, insets.Left, 0, 0, 0.5, 0, 0, 0);
          break;
        case Position.NorthEast:
          freeLayoutParameter.SetParameters(1, 0, -insets.Right, insets.Top, 1, 0, 0, 0, 0);
          break;
        case Position.SouthEast:
          freeLayoutParameter.SetParameters(1, 1, -insets.Right, -insets.Bottom, 1, 1, 0, 0, 0);
          break;
        case Position.NorthWest:
          freeLayoutParameter.SetParameters(0, 0, insets.Left, insets.Top, 0, 0, 0, 0, 0);
          break;
        case Position.SouthWest:
          freeLayoutParameter.SetParameters(0, 1, insets.Left, -insets.Bottom, 0, 1, 0, 0, 0);
          break;
        case Position.Center:
          freeLayoutParameter.SetParameters(0.5, 0.5, 0, 0, 0.5, 0.5, 0, 0, 0);
          break;
      }

      // Layout is computed by the free model with the parameters just set, so setting and use must
      // stay in this order.
      return freeLayoutParameter.LabelModel.GetLabelLayout(label, freeLayoutParameter);
    }

    /// <summary>
    /// Returns the default parameter for this model.
    /// </summary>
    public virtual ILabelModelParameter GetDefaultParameter()
    {
      // Unlike the static instance, which returns North, this default is Center and is bound to
      // this model so its insets apply.
      return new LayoutParameterImpl(this, Position.Center);
    }

    /// <summary>
    /// Gets a lookup context for the given label and parameter.
    /// </summary>
    public virtual ILookup GetContext(ILabel label, ILabelModelParameter modelParameter)
    {
      // Context is only provided for parameters that belong to this model instance; parameters of
      // other instances, including the static ones, get an empty lookup.
      if (modelParameter.LabelModel != this) {
        return LookupExtensions.Empty;
      }
      return LabelCandidateDescriptor.WITH_LAYOUT_PARAMETER;
    }

    /// <summary>
    /// Creates a label parameter appropriate for this label model.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual ILabelModelParameter CreateParameter(Position position)
    {
      return new LayoutParameterImpl(this, position);
    }

    /// <summary>
    /// Looks up a given type.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      // Only exact type matches are answered; a request for a base or derived interface returns
      // null.
      if (type == typeof(ILabelModelParameterProvider)) {
        return this;
      } else if (type == typeof(ILabelModelParameterFinder)) {
        return DefaultLabelModelParameterFinder.Instance;
      } else if (type == typeof(INodeInsetsProvider)) {
        return NodeInsetsProvider.Instance;
      } else if (type == typeof(INodeSizeConstraintProvider)) {
        return NodeSizeConstraintProvider.Instance;
      } else if (type == typeof(ILabelCandidateDescriptorProvider)) {
        return LabelCandidateDescriptorProvider.Instance;
      } else {
        return null;
      }
    }

    /// <summary>
    /// <see cref="INodeInsetsProvider"/> implementation that calculates the necessary insets from the
    /// given node's labels.
    /// </summary>
    private class NodeInsetsProvider : INodeInsetsProvider
    {
      internal static readonly INodeInsetsProvider Instance = new NodeInsetsProvider();

      /// <summary>
      /// Sums the insets of every label using this model. Two North labels 20 high with Top = 5
      /// give a top inset of 50, so they add up instead of overlapping.
      /// </summary>
      public InsetsD GetInsets(INode node)
      {
        InsetsD result = InsetsD.Empty;
        foreach (ILabel label in node.Labels) {
          InteriorLabelModel model = label.LayoutParameter.LabelModel as InteriorLabelModel;
          if (model == null) {
            continue;
          }
          InsetsD modelInsets = model.GetInsets(label, label.LayoutParameter);
          result = result.Add(modelInsets);
        }
        return result;
      }
    }

    /// <summary>
    /// <see cref="INodeSizeConstraintProvider"/> implementation that calculates the minimum size for
    /// the given node's labels.
    /// </summary>
    private class NodeSizeConstraintProvider : INodeSizeConstraintProvider
    {
      internal static readonly INodeSizeConstraintProvider Instance = new NodeSizeConstraintProvider();

      public SizeD GetMinimumNodeSize(INode node)
      {
        // Starts at -1 so a node without interior labels reports a minimum size of -1 by -1; any
        // real label size replaces it through Math.Max.
        MutableSize result = new MutableSize(-1, -1);
        foreach (ILabel label in node.Labels) {
          InteriorLabelModel model = label.LayoutParameter.LabelModel as InteriorLabelModel;
          if (model == null) {
            continue;
          }
          // Takes the largest width and the largest height over all labels; these can come from
          // different labels.
          SizeD labelSize = model.GetSizeConstraint(label, label.LayoutParameter);
          result.Width = Math.Max(result.Width, labelSize.Width);
          result.Height = Math.Max(result.Height, labelSize.Height);
        }
        return result;
      }

      public SizeD GetMaximumNodeSize(INode node)
      {
        return SizeD.Infinite;
      }

      public RectD GetDeltaToPreferredBounds(INode node)
      {
        return RectD.Empty;
      }
    }

    /// <summary>
    /// Calculates the margin that is necessary to fit the given label on its side of the node layout.
    /// </summary>
    public virtual InsetsD GetInsets(ILabel label, ILabelModelParameter layoutParameter)
    {
      // Parameters of other types need no margin, so they get empty insets.
      if (layoutParameter is LayoutParameterImpl) {
        LayoutParameterImpl parameter = layoutParameter as LayoutParameterImpl;
        double labelHeight = label.PreferredSize.Height;
        double labelWidth = label.PreferredSize.Width;
        switch (parameter.position) {
          case Position.North:
          case Position.NorthEast:
          case Position.NorthWest:
            // Corner positions reserve only the vertical side; a NorthEast label 20 high with Top
            // = 5 needs a top inset of 25 and no right inset.
            return new InsetsD(0, labelHeight + insets.Top, 0, 0);
          case Position.East:
            return new InsetsD(0, 0, labelWidth + insets.Right, 0);
          case Position.South:
          case Position.SouthEast:
          case Position.SouthWest:
            return new InsetsD(0, 0, 0, labelHeight + insets.Bottom);
          case Position.West:
            return new InsetsD(labelWidth + insets.Left, 0, 0, 0);
          case Position.Center:
          default:
            return InsetsD.Empty;
        }
      }

      return InsetsD.Empty;
    }

    /// <summary>
    /// Calculates the minimal size the interior label model needs to place the given
    /// label.
    /// </summary>
    public virtual SizeD GetSizeConstraint(ILabel label, ILabelModelParameter layoutParameter)
    {
      // Both inset pairs are added whatever the position, so a label 40 by 20 with all insets 5
      // needs a node of 50 by 30.
      if (layoutParameter is LayoutParameterImpl) {
        SizeD preferredSize = label.PreferredSize;
        return new SizeD(
            preferredSize.Width + insets.Left + insets.Right,
            preferredSize.Height + insets.Top + insets.Bottom
        );
      }

      return SizeD.Zero;
    }

    /// <inheritdoc/>
    public virtual IEnumerable<ILabelModelParameter> GetLayoutParameters(ILabel label, ILabelModel labelModel)
    {
      // Candidates are created through the given model, so the static instance yields its shared
      // parameters and others yield new ones bound to themselves. The cast throws for other model
      // types.
      InteriorLabelModel self = (InteriorLabelModel)labelModel;
      List<ILabelModelParameter> result = new List<ILabelModelParameter>();
      result.Add(self.CreateParameter(Position.North));
      result.Add(self.CreateParameter(Position.NorthEast));
      result.Add(self.CreateParameter(Position.NorthWest));
      result.Add(self.CreateParameter(Position.South));
      result.Add(self.CreateParameter(Position.SouthEast));
      result.Add(self.CreateParameter(Position.SouthWest));
      result.Add(self.CreateParameter(Position.East));
      result.Add(self.CreateParameter(Position.West));
      result.Add(self.CreateParameter(Position.Center));
      return result;
    }
  }
}
