using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Finds ports at a location or within an area.
  /// </summary>
  public interface IPortLocator {

    /// <summary>
    /// Finds the port at the given location.
    /// </summary>
    [CanBeNull]
    IPort FindPortAt(PointD location, [NotNull] zaldaNia.Canvas.ICanvasContext ctx);

    /// <summary>
    /// Finds the ports within the given box.
    /// </summary>
    [NotNull]
    IEnumerable<IPort> FindPortsIn(RectD box, [NotNull] zaldaNia.Canvas.ICanvasContext ctx);
  }
}
