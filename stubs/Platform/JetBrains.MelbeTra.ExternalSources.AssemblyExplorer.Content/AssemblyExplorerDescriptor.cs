// Stand-in for the language engine's description of the assembly explorer of the older tree (an engine, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content
{
  public class AssemblyExplorerDescriptor : IAssemblyExplorerDescriptor
  {
    public AssemblyExplorerDescriptor(ISolution solution)
    {
      Solution = solution;
    }

    public ISolution Solution { get; }
  }
}
