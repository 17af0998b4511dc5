/*
 * Wraps edge-path cleanup after orthogonal edge editing so that an exception from the base cleanup
 * is logged rather than propagated to the caller.
 */
using System;
using JetBrains.Util.Logging;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class MyOrthogonalEdgeEditingContext : OrthogonalEdgeEditingContext
  {
    protected override void CleanUpEdgePath(IGraph graph, IEdge modifiedEdge)
    {
      try
      {
        base.CleanUpEdgePath(graph, modifiedEdge);
      }
      catch (Exception e)
      {
        Logger.LogMessage("Exception occurred while reparenting, {0}", e);
      }
    }
  }
}
