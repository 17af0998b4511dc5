using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Shapes;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// <see cref="T:zaldaNia.Graph.Styles.ILabelStyle">ILabelStyle</see> implementation using a
  /// <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see> instance to create visuals.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The visuals of this style use a <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see> which may
  /// be styled by a <see cref="T:System.Windows.Style">Style</see> resource that is looked up with
  /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see>.
  /// </para>
  /// </remarks>
  /// <seealso cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</seealso>
  [Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
  public class LabelControlLabelStyle : AbstractStyle<ILabel>, ILabelStyle, ICloneable
  {
    /// <summary>
    /// The renderer is fixed at construction and cannot be null, so Renderer never returns null.
    /// </summary>
    private readonly LabelControlLabelStyleRenderer renderer;
    private Shape outlineShape;
    private string styleResourceKey;

    /// <summary>
    /// Creates a new instance of LabelControlLabelStyle.
    /// </summary>
    /// <remarks>
    /// This constructor sets
    /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see> to
    /// <see langword="null"/>.
    /// </remarks>
    public LabelControlLabelStyle()
      : this((string) null)
    {
    }

    /// <summary>
    /// Flipping is on by default, matching the DefaultValue(true) attribute.
    /// </summary>
    private bool autoFlip = true;

    /// <summary>
    /// The event args are cached statically so that each change notification does not allocate a
    /// new instance.
    /// </summary>
    private static readonly PropertyChangedEventArgs Property_OutlineShape = new PropertyChangedEventArgs("OutlineShape");
    private static readonly PropertyChangedEventArgs Property_StyleResourceKey = new PropertyChangedEventArgs("StyleResourceKey");

    private static readonly PropertyChangedEventArgs Property_AutoFlip = new PropertyChangedEventArgs("AutoFlip");

    /// <summary>
    /// Creates a new instance of LabelControlLabelStyle.
    /// </summary>
    /// <remarks>
    /// This constructor sets
    /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see> to
    /// <paramref name="styleResourceKey"/>.
    /// </remarks>
    /// <param name="styleResourceKey">The key to retrieve the resource that is
    /// used to style the label control.</param>
    public LabelControlLabelStyle([CanBeNull] string styleResourceKey)
      : this(styleResourceKey, new LabelControlLabelStyleRenderer())
    {
    }

    /// <summary>
    /// Creates a new instance of LabelControlLabelStyle.
    /// </summary>
    /// <remarks>
    /// This constructor sets
    /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see> to
    /// <paramref name="styleResourceKey"/>.
    /// </remarks>
    /// <param name="styleResourceKey">The key to retrieve the resource that is
    /// used to style the label control.</param>
    /// <param name="renderer">The renderer to use to provide visuals and query information.</param>
    public LabelControlLabelStyle([CanBeNull] string styleResourceKey, [NotNull] LabelControlLabelStyleRenderer renderer)
    {
      if (renderer == null)
        throw new ArgumentNullException("renderer");
      this.StyleResourceKey = styleResourceKey;
      this.renderer = renderer;
    }

    /// <summary>
    /// Gets or sets the key that is used to retrieve the style resource for
    /// rendering the labels.
    /// </summary>
    /// <remarks>
    /// This key is used to retrieve a resource instance from the active
    /// canvas. The resource instance should be a Style suitable for
    /// <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see>.
    /// </remarks>
    [CanBeNull]
    [DefaultValue(null)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public string StyleResourceKey
    {
      get
      {
        return this.styleResourceKey;
      }
      set
      {
        // Setting the same key again raises no change notification. The comparison is ordinal
        // string equality.
        if (value == this.styleResourceKey)
          return;
        this.styleResourceKey = value;
        OnPropertyChanged(Property_StyleResourceKey);
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="T:System.Windows.Shapes.Shape">Shape</see> that is used to approximate the label geometry
    /// for hit testing.
    /// </summary>
    /// <remarks>
    /// If the shape is not set, the layout rectangle of the label is used for hit testing.
    /// Otherwise, a hit must lie both within the layout rectangle and on the shape.
    /// </remarks>
    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [CanBeNull]
    public Shape OutlineShape
    {
      get
      {
        return this.outlineShape;
      }
      set
      {
        // This is reference comparison, so a different Shape instance with identical geometry
        // still counts as a change.
        if (value == this.outlineShape)
          return;
        this.outlineShape = value;
        OnPropertyChanged(Property_OutlineShape);
      }
    }

    /// <summary>
    /// Gets or sets whether to use automatic label flipping to make the label always readable
    /// or to ignore such considerations.
    /// </summary>
    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool AutoFlip
    {
      get
      {
        return this.autoFlip;
      }
      set
      {
        if (this.autoFlip == value)
          return;
        this.autoFlip = value;
        OnPropertyChanged(Property_AutoFlip);
      }
    }

    /// <summary>
    /// Gets the style that is associated with the current
    /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see> and <paramref name="context"/>.
    /// </summary>
    /// <param name="context">The context to retrieve resources from.</param>
    /// <param name="label">The label to use for retrieval of the style.</param>
    /// <returns>
    /// <see langword="null"/>, if <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.StyleResourceKey">StyleResourceKey</see> is <see langword="null"/>
    /// or if no such style could be retrieved, a <see cref="T:System.Windows.Style">Style</see> instance
    /// that is suitable for <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see>, otherwise.
    /// </returns>
    [CanBeNull]
    protected internal virtual Style GetStyleFromResources([CanBeNull] IRenderContext context, [NotNull] IModelItem label)
    {
      // A null key means no resource lookup at all, and the control keeps its default theme style.
      if (this.styleResourceKey != null)
      {
        Style style = null;
        // Canvas resources take priority over the fallback FindResource lookup, so a canvas can
        // override a key for its own labels only.
        if (context != null && context.Canvas != null)
          style = context.Canvas.TryFindResource(this.styleResourceKey) as Style;
        return style ?? FindResource(this.styleResourceKey);
      }
      return null;
    }

    /// <summary>
    /// Returns the preferred size of the label with this style when rendered with a
    /// <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see>.
    /// </summary>
    /// <param name="context"/>
    /// <param name="label"/>
    /// <returns/>
    public virtual SizeD GetPreferredSize([CanBeNull] IRenderContext context, [NotNull] ILabel label)
    {
      return Renderer.GetPreferredSize(context, label, this);
    }

    /// <summary>
    /// The renderer to use to create and update visuals.
    /// </summary>
    [NotNull]
    public LabelControlLabelStyleRenderer Renderer
    {
      get
      {
        return this.renderer;
      }
    }

    /// <summary>
    /// Explicit interface implementation, so callers typed as LabelControlLabelStyle get the
    /// concrete renderer type.
    /// </summary>
    ILabelStyleRenderer ILabelStyle.Renderer
    {
      get
      {
        return Renderer;
      }
    }

    /// <summary>
    /// Creates an instance of <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see> to be added
    /// to the given canvas' visual tree.
    /// </summary>
    /// <remarks>
    /// Derived classes are encouraged to override this method if a custom control class is used.
    /// </remarks>
    /// <param name="context">The context in which the control is to be used.</param>
    /// <param name="label">The label to create the control for.</param>
    /// <returns>A control instance suitable for rendering the given label with this label style.</returns>
    [NotNull]
    public virtual LabelControl CreateControl([CanBeNull] IRenderContext context, [NotNull] ILabel label)
    {
      // A new control is created on every call; callers such as the preferred-size measurement
      // create and discard one each time.
      LabelControl labelControl = new LabelControl();
      Style style = GetStyleFromResources(context, label);
      if (style != null)
      {
        labelControl.Style = style;
      }
      return labelControl;
    }
  }
}
