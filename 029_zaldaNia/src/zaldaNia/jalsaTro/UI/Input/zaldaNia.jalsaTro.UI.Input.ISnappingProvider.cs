using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// Provides a mechanism to implement custom snapping algorithms for edges.
	/// </summary>
	public interface IEdgeSnappingHandler {

		/// <summary>
		/// Initializes the snapping algorithm for every edge that is moved during a snap drag start.
		/// </summary>
		void InitializeSnapping([NotNull]IInputContext context, [NotNull]IMovementInfo[] movementInfos, [NotNull]IEdge edge);

		/// <summary>
		/// Snap algorithm callback method.
		/// </summary>
		/// <param name="context">The context</param>
		/// <param name="args">The move event</param>
		/// <param name="movementInfos">The info about the edge(s) that are not outside the scope</param>
		/// <param name="edge">The current edge that is being snapped</param>
		void AdjustMovement([NotNull]IInputContext context, [NotNull]ILayoutSuggestionArgs args, [NotNull]IMovementInfo[] movementInfos, [NotNull]IEdge edge);

		/// <summary>
		/// Clean up from dragging, invoked on drag end.
		/// </summary>
		void FinishSnapping([NotNull]IInputContext context, [NotNull]IEdge edge);
	}

	/// <summary>
	/// Provides a mechanism to determine the index of a bend of an edge.
	/// </summary>
	public interface IBendIndexProvider {
		/// <summary>
		/// Returns the bend index of an edge at position <paramref name="location"/>.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="graph">The graph.</param>
		/// <param name="edge">The edge.</param>
		/// <param name="location">The position.</param>
		/// <returns>The bend index.</returns>
		int GetBendIndex(IInputModeContext context, IGraph graph, IEdge edge, PointD location);
	}
}
