/*
 * Moves stale entries of a graph diff from its added elements to its removed elements. These are
 * new declared-element nodes whose PSI is no longer valid, and new type-relation edges whose
 * source or target node is no longer valid.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class PsiElementsGraphDiff : GraphDiff
  {
    internal void HandleInvalidPsiElements()
    {
      var nodesToRemove = new List<IDiagramGraphElement>();

      foreach (var element in myNewElements)
      {
        if (element is IDeclaredElementNode node && !node.IsPsiValid())
          nodesToRemove.Add(node);

        // Both edge ends are cast to IDeclaredElementNode, so an edge whose ends are other node
        // kinds throws here.
        if (element is ITypesRelationEdge edge 
            && (!((IDeclaredElementNode) edge.Source).IsPsiValid() || !((IDeclaredElementNode) edge.Target).IsPsiValid())
        )
          nodesToRemove.Add(edge);
      }

      // Removal waits for a second loop so myNewElements is not changed while the first loop
      // enumerates it.
      foreach (var elm in nodesToRemove)
      {
        myElementsToRemove.Add(elm);
        myNewElements.Remove(elm);        
      }
    }
  }
}
