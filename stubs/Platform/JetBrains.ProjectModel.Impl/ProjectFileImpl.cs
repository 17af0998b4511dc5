// Stand-in for the platform's file of a project in the project model: where it is, the folder and project that
// hold it, its properties.
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Impl
{
  public class ProjectFileImpl : IProjectFile
  {
    public ProjectFileImpl(FileSystemPath location)
    {
      Location = location;
    }

    /// <summary>A file of the folder's project, in the folder.</summary>
    public ProjectFileImpl(IProjectFolder parentFolder, FileSystemPath location) : this(location)
    {
      ParentFolder = parentFolder;
    }

    public FileSystemPath Location { get; private set; }

    public string Name => Location.Name;
    public IProjectFolder ParentFolder { get; private set; }
    public IProject GetProject() => ParentFolder?.GetProject();
    public bool IsValid() => ParentFolder != null && ParentFolder.IsValid() && System.Linq.Enumerable.Contains(ParentFolder.GetSubItems(), this);
    public IProjectFileProperties Properties { get; set; } = new ProjectFileProperties();
    public bool IsLinked { get; set; }

    public void DoRename(string newName) => Location = Location.Directory.Combine(newName);

    public void DoMove(IProjectFolder newParent)
    {
      ParentFolder?.Remove(this);
      newParent.Add(this);
      ParentFolder = newParent;
      Location = newParent.Location.Combine(Name);
    }

    public void Accept(RecursiveProjectVisitor visitor) => visitor.VisitProjectFile(this);

    public override string ToString() => Location.FullPath;
  }
}
