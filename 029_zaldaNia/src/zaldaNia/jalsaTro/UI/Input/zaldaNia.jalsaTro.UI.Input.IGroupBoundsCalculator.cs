using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// Provides the functionality to interactively handle input for an item.
	/// </summary>
	public interface IItemInputHandler {

		/// <summary>
		/// Handles the input for a given item.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="args">The event args typically for a drag changed event.</param>
		/// <param name="item">The changed item.</param>
		void HandleItem([NotNull]IInputContext context, [NotNull]IItemInputArgs args, [NotNull]IModelItem item);
	}
}
