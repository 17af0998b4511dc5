/*
 * Configures the dummy edges a folding view draws in place of folded master edges in type
 * dependency diagrams. AddDummyEdge reuses the first adjacent edge reported by the factory as a
 * template and falls back to AddFirstSeparateEdge only when there is none; the appearance and
 * style overrides defer to the base configurator, with CreateEdgeStyle logging a message first.
 */
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util.Logging;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class TypeDependenciesDummyEdgeConverter : SeparateEdgeDummyConfigurator
  {
    public override IEdge AddDummyEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge,
      INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy)
    {
      // The loop returns on its first item, so only the first adjacent edge is copied and later
      // ones are ignored.
      foreach (var edge in callback.GetAdjacentEdges(false))
        return callback.CreateEdgeFromTemplate(edge);

      return AddFirstSeparateEdge(callback, foldedGraph, masterEdge, localSourceNode, sourceDummy, localTargetNode, targetDummy);
    }

    protected virtual IEdge AddFirstSeparateEdge(IEdgeFactory callback, IFoldingView foldedGraph, IEdge masterEdge,
      INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy)
    {
      // Subclasses can override this to build the first edge differently; by default the factory
      // is given null for both arguments.
      return callback.CreateEdge(null, null);
    }

    public override void CreateDummyEdgeAppearance(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges)
    {
      base.CreateDummyEdgeAppearance(callback, foldedGraph, dummyEdge, masterEdges);
    }

    protected override void CreateInitialStyle(IEdgeEditor callback, IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges)
    {
      base.CreateInitialStyle(callback, foldedGraph, dummyEdge, masterEdges);
    }

    protected override IEdgeStyle CreateEdgeStyle(IFoldingView foldedGraph, IEdge dummyEdge, System.Collections.Generic.IList<IEdge> masterEdges)
    {
      Logger.LogMessage("");
      return base.CreateEdgeStyle(foldedGraph, dummyEdge, masterEdges);
    }
  }
}
