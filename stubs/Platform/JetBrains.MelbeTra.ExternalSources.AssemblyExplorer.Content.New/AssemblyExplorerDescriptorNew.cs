// Stand-in for the language engine's description of the assembly explorer of the newer tree (an engine, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content.New
{
  public class AssemblyExplorerDescriptorNew : IAssemblyExplorerDescriptor
  {
    public AssemblyExplorerDescriptorNew(ISolution solution)
    {
      Solution = solution;
    }

    public ISolution Solution { get; }
  }
}
