using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// Provides the functionality to interactively reshape a node.
	/// </summary>
	public interface INodeReshapeHandler {
		/// <summary>
		/// Handles the reshaping of the given node.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="args">The suggested layout.</param>
		/// <param name="node">The node to reshape.</param>
		/// <param name="reshapeRectangleContext">The context of the reshaped rectangle.</param>
		void HandleNodeReshape([NotNull]IInputContext context, [NotNull]ILayoutSuggestionArgs args, [NotNull]INode node, [NotNull]IReshapeRectangleContext reshapeRectangleContext);
	}

}
