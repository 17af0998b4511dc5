using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A model that determines the location of ports.
  /// </summary>
  public interface IPortLocationModel : ILookupSource
  {
    /// <summary>
    /// Gets the location of the port for the given parameter.
    /// </summary>
    PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);

    /// <summary>
    /// Creates a parameter for the given owner and location.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);

    /// <summary>
    /// Gets a lookup context for the port and parameter.
    /// </summary>
    [NotNull]
    ILookupSource GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
  }
}
