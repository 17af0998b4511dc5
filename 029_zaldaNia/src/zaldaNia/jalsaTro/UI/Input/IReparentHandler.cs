using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// Provides the functionality to interactively reparent a node.
	/// </summary>
	public interface IReparentHandler {

		/// <summary>
		/// Determines if the encapsulated node can be reparented.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="node">The node to reparent.</param>
		/// <returns><see langword="true"/> if the node can be reparented; <see langword="false"/> otherwise.</returns>
		bool IsReparentGesture([NotNull]IInputModeContext context, [NotNull]INode node);

		/// <summary>
		/// Determines whether the encapsulated node can be encapsulated into a group node.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="node">The node to reparent.</param>
		/// <returns><see langword="true"/> if the node can be reparented; <see langword="false"/> otherwise.</returns>
		bool CanReparent([NotNull]IInputModeContext context, [NotNull]INode node);

		/// <summary>
		/// Returns <see langword="true"/> if the new parent can be a valid parent.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="node">The node to reparent.</param>
		/// <param name="newParent">The node that should become the new parent.</param>
		/// <returns><see langword="true"/> if the node can be reparented; <see langword="false"/> otherwise.</returns>
		bool IsValidParent([NotNull]IInputModeContext context, [NotNull]INode node, [CanBeNull]INode newParent);

		/// <summary>
		/// Changes the parent to a new node.
		/// </summary>
		/// <param name="context">The context for the interaction.</param>
		/// <param name="node">The node to reparent.</param>
		/// <param name="newParent">The node that should become the new parent.</param>
		void Reparent([NotNull]IInputModeContext context, [NotNull]INode node, [CanBeNull]INode newParent);
	}

	/// <summary>
	/// Finds a node of the graph at the given location.
	/// </summary>
	[CanBeNull]
	public delegate INode NodeFinder([NotNull]IInputModeContext context, [NotNull]IGraph graph, PointD location);
}
