using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Handles snapping of an edge while it is moved.
  /// </summary>
  public interface IEdgeSnapHandler
  {
    /// <summary>
    /// Called before snapping of the edge starts.
    /// </summary>
    void InitializeSnapping([NotNull] SnapController context, [NotNull] MoveAnchor[] movementInfos, [NotNull] IEdge edge);

    /// <summary>
    /// Called while the edge is dragged.
    /// </summary>
    void HandleDragging([NotNull] SnapController context, [NotNull] SnapSearchEventArgs args, [NotNull] MoveAnchor[] movementInfos, [NotNull] IEdge edge);

    /// <summary>
    /// Called when snapping of the edge has finished.
    /// </summary>
    void FinishSnapping([NotNull] SnapController context, [NotNull] IEdge edge);
  }
}
