using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Names the axis a movement runs along; only two values exist, so code that switches on this
	/// needs no default for a third.
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Marker definition for horizontal movements.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Marker definition for vertical movements.
		/// </summary>
		Vertical
	}
}
