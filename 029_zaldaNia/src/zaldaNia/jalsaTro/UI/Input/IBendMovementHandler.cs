using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// Provides the functionality to interactively move the bends of an edge.
	/// </summary>
	public interface IBendMovementHandler {
		/// <summary>
		/// Handles the movement of a bend to the suggested location.
		/// </summary>
		void HandleBendMovement([NotNull]IInputContext context, [NotNull]ILayoutSuggestionArgs args, PointD suggestedLocation, [NotNull]IBend bend);
	}

}
