// Stand-in for the platform's context of files shared by several projects: the project that each file is seen in.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.model2.Interfaces
{
  [SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class SharedProjectContext
  {
    private readonly Dictionary<IProjectFile, IProject> myContexts = new Dictionary<IProjectFile, IProject>();

    public void SetProjectContext(IProjectFile projectFile, IProject project)
    {
      lock (myContexts)
        myContexts[projectFile] = project;
    }

    /// <summary>The file's own project where none was set.</summary>
    public IProject GetProjectContext(IProjectFile projectFile)
    {
      lock (myContexts)
        return myContexts.TryGetValue(projectFile, out var project) ? project : projectFile.GetProject();
    }
  }
}
