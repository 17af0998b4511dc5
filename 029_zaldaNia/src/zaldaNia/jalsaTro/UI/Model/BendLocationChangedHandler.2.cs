/*
 * Delegate signature for a bend move, passing the bend's previous location.
 */
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
	public delegate void BendLocationChangedHandler(IBend bend, PointD oldLocation);
}
