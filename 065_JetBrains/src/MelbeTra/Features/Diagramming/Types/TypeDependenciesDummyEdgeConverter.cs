/*
 * Decides how an edge hidden by folding appears in the folded graph. If the callback reports any
 * existing dummy edge, the master edge joins the first one. Otherwise a new separate dummy edge
 * without explicit ports is added. Edge styling is left to the base converter.
 */
using System.Collections.Generic;
using JetBrains.Util.Logging;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class TypeDependenciesDummyEdgeConverter : AbstractDummyEdgeConverter
  {
    public override IEdge AddDummyEdge(IAddDummyEdgeCallback callback, IFoldedGraph foldedGraph, IEdge masterEdge, INode localSourceNode,
      bool sourceDummy, INode localTargetNode, bool targetDummy)
    {
      // Only the first existing dummy is needed, so the enumerator is advanced once; the using
      // block disposes it either way.
      using (var enumerator = callback.GetExistingDummyEdges(false).GetEnumerator())
        if (enumerator.MoveNext())
          return callback.AddToExistingDummy(enumerator.Current);
        else
          return AddFirstSeparateEdge(callback, foldedGraph, masterEdge, localSourceNode, sourceDummy, localTargetNode, targetDummy);
    }

    /// <summary>
    /// Virtual so a subclass can build the first dummy differently; this version passes null for
    /// both ports and ignores the node and dummy-flag arguments.
    /// </summary>
    protected virtual IEdge AddFirstSeparateEdge(IAddDummyEdgeCallback callback, IFoldedGraph foldedGraph,
      IEdge masterEdge
      , INode localSourceNode, bool sourceDummy, INode localTargetNode, bool targetDummy)
    {
      var dummyEdge =  callback.AddAsSeparateEdge((IPort) null, (IPort) null);
      
      return dummyEdge;
    }

    protected override IEdgeStyle CreateEdgeStyle(IFoldedGraph foldedGraph, IEdge dummyEdge,
      IList<IEdge> masterEdges)
    {
      Logger.LogMessage("");
      return base.CreateEdgeStyle(foldedGraph, dummyEdge, masterEdges);
    }
  }
}
