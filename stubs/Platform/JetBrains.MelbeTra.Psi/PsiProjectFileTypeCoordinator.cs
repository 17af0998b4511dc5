// Stand-in for the language engine's coordinator of the services of project file types (an engine, not rebuilt): the
// services the engine registers, by file type; none for a type it hasn't.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public class PsiProjectFileTypeCoordinator
  {
    private readonly Dictionary<ProjectFileType, ProjectFileTypeServices> myServices = new Dictionary<ProjectFileType, ProjectFileTypeServices>();

    public static PsiProjectFileTypeCoordinator Instance { get; } = new PsiProjectFileTypeCoordinator();

    /// <summary>The services of the file type; null when there are none.</summary>
    public ProjectFileTypeServices TryGetService(ProjectFileType fileType)
    {
      lock (myServices)
        return fileType != null && myServices.TryGetValue(fileType, out var services) ? services : null;
    }

    /// <summary>What the engine does for each file type it serves.</summary>
    public void Register(ProjectFileType fileType, ProjectFileTypeServices services)
    {
      lock (myServices)
        myServices[fileType] = services;
    }
  }
}
