/*
 * Prunes a graph diff before it is applied: a newly added declared-element node whose PSI is no
 * longer valid, and a new relation edge with an endpoint whose PSI is invalid, is moved from the
 * elements to add into the elements to remove.
 */
using System.Collections.Generic;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class PsiElementsGraphDiff : GraphDiff
  {
    internal void HandleInvalidPsiElements()
    {
      var toRemove = new List<IDiagramGraphElement>();

      foreach (IDiagramGraphElement newElement in myNewElements)
      {
        var declaredElementNode = newElement as IDeclaredElementNode;
        if (declaredElementNode != null && !declaredElementNode.IsPsiValid())
        {
          toRemove.Add(declaredElementNode);
        }

        var relationEdge = newElement as ITypesRelationEdge;
        if (relationEdge != null)
        {
          if (!relationEdge.Source.IsPsiValid() || !relationEdge.Target.IsPsiValid())
          {
            toRemove.Add(relationEdge);
          }
        }
      }

      // Moving happens after the scan so the collection being enumerated is not changed during
      // iteration.
      foreach (IDiagramGraphElement diagramGraphElement in toRemove)
      {
        myElementsToRemove.Add(diagramGraphElement);
        myNewElements.Remove(diagramGraphElement);
      }
    }
  }
}
