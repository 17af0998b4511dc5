/*
 * Collects graph elements to add and to remove in two hash sets, so an element is held at most
 * once in each. Callers fill the sets through the exposed collections and reset both with Clear.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.Diagramming.DiagramsAPI.Graph
{
  public class GraphDiff
  {
    protected readonly JetHashSet<IDiagramGraphElement> myNewElements = new JetHashSet<IDiagramGraphElement>();

    protected readonly JetHashSet<IDiagramGraphElement> myElementsToRemove = new JetHashSet<IDiagramGraphElement>();

    public ICollection<IDiagramGraphElement> NewElements => myNewElements;
    public ICollection<IDiagramGraphElement> ElementsToRemove => myElementsToRemove;

    public bool IsEmpty()
    {
      return myElementsToRemove.IsEmpty() && myNewElements.IsEmpty();
    }

    public void Clear()
    {
      myNewElements.Clear();
      myElementsToRemove.Clear();
    }
  }
}
