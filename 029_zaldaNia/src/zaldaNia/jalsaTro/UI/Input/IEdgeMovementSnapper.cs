using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// The three callbacks bracket one move gesture: initialize once at start, snap on each move
	/// event, finish once at the end, always for the same edge and snapping context.
	/// </summary>
	public interface IEdgeMovementSnapper
	{
		/// <summary>
		/// This callback is called by the input mode during initialization of 
		/// the move input gesture.
		/// </summary>
		void InitializeSnapping([NotNull] SnappingContext context, [NotNull] EdgeMovementInfo[] movementInfos, [NotNull] IEdge edge);

		/// <summary>
		/// This callback is called by the input mode during the move input 
		/// gesture.
		/// </summary>
		void SnapMovement([NotNull] SnappingContext context, [NotNull] InputModeEventArgs args, [NotNull] EdgeMovementInfo[] movementInfos, [NotNull] IEdge edge);

		/// <summary>
		/// This callback is called by the input mode after the move input gesture is finished.
		/// </summary>
		void FinishSnapping([NotNull] SnappingContext context, [NotNull] IEdge edge);
	}
	/// <summary>
	/// Called during a reshape gesture; only this per-step callback exists, with no start or finish
	/// call around the gesture.
	/// </summary>
	public interface INodeReshapeSnapper
	{
		/// <summary>
		/// This callback is called by the input mode during the reshape input 
		/// gesture.
		/// </summary>
		void SnapReshape([NotNull] SnappingContext context, [NotNull] InputModeEventArgs args, [NotNull] INode node, [NotNull] NodeReshapeContext reshapeRectangleContext);
	}
}
