using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Creates the visuals that mark the states of items.
	/// </summary>
	public interface IDrawingFactory {
		/// <summary>
		/// Creates the visual for selected items.
		/// </summary>
		[NotNull]
		IHitTestable CreateSelectionVisual();

		/// <summary>
		/// Creates the visual for the focused item.
		/// </summary>
		[NotNull]
		IHitTestable CreateFocusVisual();

		/// <summary>
		/// Creates the visual for hovered items.
		/// </summary>
		[NotNull]
		IHitTestable CreateHoverVisual();

		/// <summary>
		/// Creates the visual for drop targets.
		/// </summary>
		[NotNull]
		IHitTestable CreateDropVisual();

		/// <summary>
		/// Creates the visual for dummy items.
		/// </summary>
		[NotNull]
		IHitTestable CreateDummyVisual();
	}
}
