/*
 * A base diagram graph that also holds one declared-element node as the current target, which
 * callers can set and read.
 */
using JetBrains.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class TypeInheritanceGraph : DiagramGraphBase
  {
    private IDeclaredElementNode myCurrentTarget;

    public IDeclaredElementNode CurrentTarget
    {
      get { return myCurrentTarget; }
      set { myCurrentTarget = value; }
    }
  }
}
