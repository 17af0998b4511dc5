// Stand-in for the platform's visitor of a project's tree: it goes into each folder (a project is the folder at the top
// of its tree) and visits each file.
namespace JetBrains.ProjectModel
{
  public class RecursiveProjectVisitor
  {
    /// <summary>Each project of the solution is visited.</summary>
    public virtual void VisitSolution(ISolution solution)
    {
      foreach (var project in solution.GetAllProjects())
        project.Accept(this);
    }

    /// <summary>A project is visited as the folder at the top of its tree.</summary>
    public virtual void VisitProject(IProject project) => VisitProjectFolder(project);

    public virtual void VisitProjectFolder(IProjectFolder projectFolder) => VisitProjectItem(projectFolder);

    public virtual void VisitProjectFile(IProjectFile projectFile) => VisitProjectItem(projectFile);

    /// <summary>Each folder and file comes here from its own visit; a folder's items are visited in turn.</summary>
    /// <summary>The references are not walked here; a visitor that meets one may look at it.</summary>
    public virtual void VisitProjectToProjectReference(IProjectToProjectReference reference)
    {
    }

    public virtual void VisitAssemblyToAssemblyReference(JetBrains.ProjectModel.Model2.Assemblies.Interfaces.IAssemblyToAssemblyReference reference)
    {
    }

    public virtual void VisitProjectSdkReference(JetBrains.ProjectModel.References.Impl.SdkReferenceImpl sdkReferenceImpl)
    {
    }

    public virtual void VisitProjectItem(IProjectItem projectItem)
    {
      if (projectItem is IProjectFolder projectFolder)
        foreach (var item in projectFolder.GetSubItems())
          item.Accept(this);
    }
  }
}
