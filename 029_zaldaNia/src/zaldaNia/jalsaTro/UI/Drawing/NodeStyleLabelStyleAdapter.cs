namespace zaldaNia.jalsaTro.UI.Drawing
{
  using System;
  using System.ComponentModel;
  using System.Reflection;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support.Annotations;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// This adapter style can be used to apply <see cref="ILabelStyle"/>s to <see cref="INode"/>s.
  /// This is done by adding a custom styled label that contains/owns the <see cref="ILabelStyle"/> and 
  /// applying this adapter to the label instead of the node.
  /// </summary>
  /// <seealso cref="NodeStyleLabelRenderer">the renderer used by this style</seealso>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class NodeStyleLabelStyleAdapter : ILabelStyle
  {
    private readonly NodeStyleLabelRenderer renderer;
    private INodeStyle nodeStyle;
    private ILabelStyle labelStyle;

    /// <summary>
    /// Creates a new instance that uses
    /// a default <see cref="ShapeNodeStyle"/> and a default <see cref="SimpleLabelStyle"/>.
    /// </summary>
    public NodeStyleLabelStyleAdapter()
      : this(new ShapeNodeStyle(), new SimpleLabelStyle())
    {
    }

    private bool autoFlip = true;

    /// <summary>
    /// Creates a new instance that uses the given <see cref="INodeStyle">nodeStyle</see> and the
    /// given <see cref="ILabelStyle">labelStyle</see>.
    /// </summary>
    public NodeStyleLabelStyleAdapter([NotNull] INodeStyle nodeStyle, [NotNull] ILabelStyle labelStyle)
    {
      if (labelStyle == null) throw new ArgumentNullException("labelStyle");
      if (nodeStyle == null) throw new ArgumentNullException("nodeStyle");
      this.nodeStyle = nodeStyle;
      this.labelStyle = labelStyle;
      renderer = new NodeStyleLabelRenderer();
    }

    /// <summary>
    /// Returns the internally used <see cref="NodeStyleLabelRenderer"/>.
    /// </summary>
    public ILabelStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Gets or sets the wrapped style which actually defines the node appearance.
    /// </summary>
    [NotNull]
    public INodeStyle NodeStyle
    {
      get { return nodeStyle; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        nodeStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets the label style that is used to render the node.
    /// </summary>
    [NotNull]
    public ILabelStyle LabelStyle
    {
      get { return labelStyle; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        labelStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets whether to automatically <see cref="ILabelStyleRenderer.AutoFlip">flip</see> the label text.
    /// </summary>
    [DefaultValue(true)]
    public bool AutoFlip
    {
      get { return autoFlip; }
      set { autoFlip = value; }
    }

    /// <summary>
    /// Gets or sets the insets to apply to the label style.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "0")]
    public InsetsD LabelStyleInsets { get; set; }

    /// <summary>
    /// Installs the given item in the context using the internal renderer.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual void Install(ICanvasInstallContext context, ILabel item)
    {
      renderer.Install(context, item);
    }
    /// <summary>
    /// Creates a shallow copy of this instance.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
