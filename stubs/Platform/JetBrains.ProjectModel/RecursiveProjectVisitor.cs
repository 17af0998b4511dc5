// Stand-in for the platform's visitor of a project's tree: it goes into each folder and visits each file.
namespace JetBrains.ProjectModel
{
  public class RecursiveProjectVisitor
  {
    public virtual void VisitProjectFolder(IProjectFolder projectFolder)
    {
      foreach (var item in projectFolder.GetSubItems())
        item.Accept(this);
    }

    public virtual void VisitProjectFile(IProjectFile projectFile)
    {
    }
  }
}
