/*
 * Declares a port as a model item with an owner, a location, a style and a placement parameter,
 * plus a location-change delegate that also passes the old parameter.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents a port of a port owner.
  /// </summary>
  public interface IPort : IModelItem
  {
    /// <summary>
    /// Of the port's members, only Owner has no NotNull mark.
    /// </summary>
    IPortOwner Owner { get; }

    [NotNull]
    IPositionProvider Location { get; }

    [NotNull]
    IPortStyleBase Style { get; }

    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; }
  }

  public delegate void PortLocationChangedHandler(IPort port, IPortLocationModelParameter oldParameter);
}
