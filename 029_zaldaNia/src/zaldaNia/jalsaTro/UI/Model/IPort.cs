using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A port in a graph.
  /// </summary>
  public interface IPort : IModelItem
  {
    /// <summary>
    /// Gets the owner of the port.
    /// </summary>
    IPortOwner Owner { get; }

    /// <summary>
    /// Gets the location of the port.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Geometry.IPoint Location { get; }

    /// <summary>
    /// Gets the style of the port.
    /// </summary>
    [NotNull]
    IPortStyle Style { get; }

    /// <summary>
    /// Gets the location model parameter of the port.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; }
  }
}
