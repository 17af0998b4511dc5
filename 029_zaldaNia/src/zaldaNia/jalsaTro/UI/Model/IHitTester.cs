/*
 * Finds ports within a canvas context: a single port at a point, which may be null, or every port
 * inside a box.
 */
using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IHitTester {
    [CanBeNull]
    IPort GetPortAt(PointD location, [NotNull] ICanvasContext ctx);
    [NotNull]
    IEnumerable<IPort> GetPortsInBox(RectD box, [NotNull]ICanvasContext ctx);
  }
}
