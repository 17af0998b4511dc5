using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// What an edge's lookup tells the orthogonal edge editing: whether the edge is edited
  /// orthogonally and its ends may move, the orientation of a segment, and the cleanup of its bends
  /// after an edit.
  /// </summary>
  public interface IOrthogonalEdgeEditor
  {
    bool CanEditEdge(IInputModeContext inputModeContext, IEdge edge);

    bool IsEndpointEditable(IInputModeContext inputModeContext, IEdge edge, bool sourceEnd);

    SegmentOrientation GetSegmentOrientation(IInputModeContext inputModeContext, IEdge edge, int segmentIndex);

    void ResetBends(IInputModeContext inputModeContext, IGraph graph, IEdge edge);
  }
}
