using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Markup extension for defining a parameter of the <see cref="AnchoredPortLocationModel"/>
  /// for a given anchor.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class AnchoredParameterExtension : MarkupExtension
  {
    private PointD anchor;

    /// <summary>
    /// Creates a new instance of this class that doesn't have a default raw value.
    /// </summary>
    public AnchoredParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given <see cref="Anchor"/> value.
    /// </summary>
    /// <param name="anchor">A value for the <see cref="Anchor"/>.</param>
    public AnchoredParameterExtension(PointD anchor)
    {
      this.anchor = anchor;
    }

    /// <summary>
    /// Gets or sets the anchor of the parameter. The default is (0,0).
    /// </summary>
    /// <value>The anchor.</value>
    [DefaultValue(typeof(PointD), "0,0")]
    public PointD Anchor
    {
      get { return anchor; }
      set { this.anchor = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Anchor"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A fixed anchor is captured as a value at parse time.
      return AnchoredPortLocationModel.Instance.CreateParameter(anchor);
    }
  }
}
