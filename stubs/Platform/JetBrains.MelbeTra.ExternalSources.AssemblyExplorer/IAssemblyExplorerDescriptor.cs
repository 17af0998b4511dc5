// Stand-in for the language engine's description of an assembly explorer (an engine, not rebuilt): the solution whose
// assemblies it shows.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer
{
  public interface IAssemblyExplorerDescriptor
  {
    ISolution Solution { get; }
  }
}
