using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// The markup of a bend (the graph's bend, <see cref="OwnedLocation"/>, writes itself as it): its
  /// location and tag. GraphML's reader adds a bend at the location to the edge it reads.
  /// </summary>
  [MarkupExtensionReturnType(typeof(IBend))]
  public sealed class BendExtension : MarkupExtension
  {
    public BendExtension()
    {
    }

    public PointD Location { get; set; }

    [DefaultValue(null)]
    public object Tag { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return new OwnedLocation(null, Location) { Tag = Tag };
    }
  }
}
