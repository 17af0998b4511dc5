/*
 * Edits orthogonal edges as the base input mode does, but an exception thrown while the base
 * cleans up a modified edge's path is logged instead of reaching the caller.
 */
using JetBrains.Util.Logging;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  class MyOrthogonalEdgeEditingContext : OrthogonalEdgeEditingInputMode
  {
    protected override void CleanUpEdgePath(IGraph graph, IEdge modifiedEdge)
    {
      try
      {
        base.CleanUpEdgePath(graph, modifiedEdge);
      }
      catch (System.Exception e)
      {
        Logger.LogMessage("Exception occurred while reparenting, {0}", e);
      }
    }
  }
}
