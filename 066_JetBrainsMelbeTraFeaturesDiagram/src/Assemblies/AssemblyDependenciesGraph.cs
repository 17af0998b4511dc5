/*
 * Graph type for assembly dependency diagrams; adds nothing to DiagramGraphBase.
 */
using JetBrains.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  public class AssemblyDependenciesGraph : DiagramGraphBase
  {
  }
}
