using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Geometry;


using zxGs;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Adapts a <see cref="Fxkm"/> node style and a <see cref="WxZ6"/> label style
  /// to an own style by delegating responsibilities to the underlying styles.
  /// </summary>
  /// <remarks>
  /// <para>This style uses the node style and label style associated with it
  /// to achieve certain visual effects.</para>
  /// <para>
  /// By default, a <see cref="ShapeNodeStyle"/> and a <see cref="DefaultLabelStyle"/> will be used.
  /// </para>
  /// </remarks>
  [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class NodeStyleLabelStyleAdapter : WxZ6, ICloneable
  {
    /// <summary>
    /// The renderer is shared by clones because Clone copies fields memberwise.
    /// </summary>
    private readonly F373 renderer;
    private Fxkm nodeStyle;
    private WxZ6 labelStyle;
    private bool autoFlip = true;
    private InsetsD labelStyleInsets;

/// <summary>
/// Initializes a new instance of the <see cref="NodeStyleLabelStyleAdapter"/> class.
/// </summary>
    public NodeStyleLabelStyleAdapter() : this((Fxkm)new ShapeNodeStyle(), (WxZ6)new DefaultLabelStyle())
    {
    }

/// <summary>
/// Initializes a new instance of the <see cref="NodeStyleLabelStyleAdapter"/> class.
/// </summary>
/// <param name="nodeStyle">The node style.</param>
/// <param name="labelStyle">The label style.</param>
    public NodeStyleLabelStyleAdapter([Fxfb] Fxkm nodeStyle, [Fxfb] WxZ6 labelStyle)
    {
      // Both styles are required; the renderer dereferences them without null checks.
      if (labelStyle == null)
      {
        throw new ArgumentNullException("labelStyle");
      }
      if (nodeStyle == null)
      {
        throw new ArgumentNullException("nodeStyle");
      }
      this.nodeStyle = nodeStyle;
      this.labelStyle = labelStyle;
      // The renderer holds no reference to this adapter until one of its Get* methods receives it.
      renderer = new F373();
    }

/// <summary>
/// Gets the style renderer responsible for displaying this style implementation.
/// </summary>
    public bxTa Renderer
    {
      get { return renderer; }
    }


/// <summary>
/// Gets or sets the node style renderer to use for drawing the node.
/// </summary>
/// <value>The node style to be set to this style.</value>
/// <remarks>By default a <see cref="ShapeNodeStyle"/> is used.</remarks>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public Fxkm NodeStyle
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
/// Gets or sets the label style renderer to use for drawing the label.
/// </summary>
/// <value>The label style to be set to this style.</value>
/// <remarks>By default a <see cref="DefaultLabelStyle"/> is used.</remarks>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [Fxfb]
    public WxZ6 LabelStyle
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
/// Determines whether the label is automatically flipped to be always readable.
/// </summary>
/// <value><c>true</c> iff the label should be flipped so it's readable.</value>
/// <remarks>If set to <c>true</c>, a label will be auto rotated if label text is increasingly drawn from right to left, e.g. text will not be drawn up-side-down.</remarks>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(true)]
    public bool AutoFlip
    {
      get { return autoFlip; }
      set { autoFlip = value; }
    }

    /// <summary>
    /// Gets or sets the insets for the label style.
    /// </summary>
    /// <value>The insets</value>
    /// <remarks>Sets a space between the label and the edges of the node style which will be observed regardless 
    /// of the space defined by the <see cref="NodeStyle"/>, i.e. the given label style for the label.
    /// </remarks>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(typeof (InsetsD), "0")]
    public InsetsD LabelStyleInsets
    {
      get { return labelStyleInsets; }
      set { labelStyleInsets = value; }
    }

/// <summary>
/// Creates a clone of this instance.
/// </summary>
/// <returns>a clone of this instance</returns>
    public virtual object Clone()
    {
      // The clone shares the renderer and the node and label style instances with the original.
      return MemberwiseClone();
    }
  }
}
