/*
 * Exposes an item's rectangle, its oriented box and settable user data.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ILayoutItem
	{
		RectangleD Box { get; }
		OrientedRectangle OrientedBox { get; }
		object UserData { get; set; }
	}
}
