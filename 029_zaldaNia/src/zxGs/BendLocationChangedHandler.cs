/*
 * Callback signature reporting that a bend moved, carrying its previous location as a PointD.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    public delegate void BendLocationChangedHandler([Fxfb] object source, [Fxfb] WxLX bend, PointD oldLocation);
}
