/*
 * Diagram graph that adds to the base graph behaviour only a settable reference to one declared
 * element node, the current target.
 */
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypeInheritanceGraph : DiagramGraphBase
  {
    private IDeclaredElementNode myCurrentTarget;

    public IDeclaredElementNode CurrentTarget
    {
      get { return myCurrentTarget; }
      set 
      { 
        myCurrentTarget = value;
      }
    }
  }
}
