// Stand-in for the IDE integration's wrapper of Visual Studio's Roslyn workspace, which the host hands in.
using Microsoft.CodeAnalysis;

namespace JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.ProjectModel.RoslynWrapper
{
  public class WorkspaceWrapper
  {
    public WorkspaceWrapper(Workspace workspace)
    {
      Workspace = workspace;
    }

    public Workspace Workspace { get; }
  }
}
