/*
 * Four kinds of item change, numbered 0 to 3, with Added as the default zero value.
 */
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	public enum ItemChangeKind
	{
		Added = 0,
		Moved = 1,
		Removed = 2,
		Changed = 3,
	} // End ItemChangeKind
}
