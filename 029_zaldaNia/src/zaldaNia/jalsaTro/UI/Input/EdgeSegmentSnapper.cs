using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The snapping of an edge whose ends or bends are moved: each segment of its path that moves
  /// (at least one end not fixed) is handed to the snap controller, which snaps the segments that
  /// are horizontal or vertical to the snap lines.
  /// </summary>
  public sealed class EdgeSegmentSnapper : IEdgeSnapHandler
  {
    public static readonly EdgeSegmentSnapper Instance = new EdgeSegmentSnapper();

    public void InitializeSnapping(SnapController context, MoveAnchor[] movementInfos, IEdge edge)
    {
      for (int i = 0; i + 1 < movementInfos.Length; i++)
      {
        MoveAnchor start = movementInfos[i];
        MoveAnchor end = movementInfos[i + 1];
        if (!(start.IsHorizontallyFixed && start.IsVerticallyFixed && end.IsHorizontallyFixed && end.IsVerticallyFixed))
        {
          context.AddSegmentPair(start, end);
        }
      }
    }

    public void HandleDragging(SnapController context, SnapSearchEventArgs args, MoveAnchor[] movementInfos, IEdge edge)
    {
      // The segment pairs added in InitializeSnapping are snapped by the controller itself.
    }

    public void FinishSnapping(SnapController context, IEdge edge)
    {
    }
  }
}
