namespace zaldaNia.jalsaTro.UI.Markup
{
  using System;
  using System.Windows.Markup;
  using System.Reflection;
  using System.ComponentModel;
  using zaldaNia.jalsaTro.UI.PortLocationModels;
  using zaldaNia.Canvas.Geometry.Structs;

  /// <summary>
  /// Implements a markup extension that wraps a parameter for the <see cref="T:NodeScaledPortLocationModel">NodeScaledPortLocationModel</see>,
  /// defined by <see cref="P:NodeScaledParameterExtension.Offset">offset vector</see>.
  /// </summary>
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class NodeScaledParameterExtension : MarkupExtension
  {
    private PointD offset;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:NodeScaledParameterExtension"/> class.
    /// </summary>
    public NodeScaledParameterExtension() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:NodeScaledParameterExtension"/> class.
    /// </summary>
    /// <param name="offset">The offset to be used to calculate the point.</param>
    public NodeScaledParameterExtension(PointD offset) {
      this.offset = offset;
    }

    /// <summary>
    /// Gets or sets the offset.
    /// </summary>
    /// <value>The offset.</value>
    [DefaultValue(typeof(PointD), "0,0")]
    public PointD Offset {
      get
      {
        return offset;
      }
      set
      {
        offset = value;
      }
    }

    /// <summary>
    /// Returns the actual object that is used when this extension is evaluated in markup.
    /// </summary>
    /// <returns>
    /// If offset is the origin, the <see cref="P:NodeScaledPortLocationModel.NodeCenterAnchored">NodeCenterAnchored</see>
    /// parameter. Otherwise it provides the result of a call to
    /// <see cref="M:NodeScaledPortLocationModel.CreateScaledParameter">CreateScaledParameter</see> with the
    /// given offset.
    /// </returns>
    public override object ProvideValue(IServiceProvider serviceProvider) {
      // Exact equality with the origin; an offset of (0,0) returns the shared center-anchored
      // parameter instead of a new one, so such markup always resolves to the same object.
      if (offset == PointD.Origin) {
        return NodeScaledPortLocationModel.NodeCenterAnchored;
      }
      // Each non-origin offset creates a new parameter on the shared singleton model.
      return NodeScaledPortLocationModel.Instance.CreateScaledParameter(offset);
    }
  }
}
