using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The role an item plays during a drag operation.
	/// </summary>
	public enum DragRole {
		/// <summary>
		/// Values are fixed explicitly so that stored roles keep their meaning.
		/// </summary>
		Selection = 0,

		DragSource = 1,

		DropTarget = 2,

		Resize = 3,
	}
}
