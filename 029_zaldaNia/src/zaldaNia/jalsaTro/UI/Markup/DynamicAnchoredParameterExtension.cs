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
  /// Markup extension for binding a dynamic <see cref="IPoint"/>
  /// to a parameter of the <see cref="AnchoredPortLocationModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class DynamicAnchoredParameterExtension : MarkupExtension
  {
    private IPoint anchor = ImmutablePoint.Origin;

    /// <summary>
    /// Creates a new instance of this class that doesn't have a default raw value.
    /// </summary>
    public DynamicAnchoredParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given <see cref="Anchor"/> value.
    /// </summary>
    public DynamicAnchoredParameterExtension(IPoint anchor)
    {
      this.anchor = anchor;
    }

    /// <summary>
    /// Gets or sets the dynamic anchor of the parameter. The default is the origin.
    /// </summary>
    public IPoint Anchor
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
      // The anchor point is passed by reference, so the resulting location can follow later
      // changes of that point.
      return AnchoredPortLocationModel.Instance.CreateLocationParameter(this.anchor);
    }
  }
}
