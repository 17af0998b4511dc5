// Stand-in for the platform's folder of a project's tree: the files and folders in it, in the order they came.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  /// <summary>
  /// Keeps a folder's items in a locked list and hands out copies of it; a move takes the folder
  /// out of its old parent, adds it to the new one, and rebuilds its location from that parent's
  /// path.
  /// </summary>
  public class ProjectFolderImpl : IProjectFolder
  {
    private readonly IProject myProject;
    private readonly List<IProjectItem> myItems = new List<IProjectItem>();

    /// <summary>A folder in the parent; with no parent, the project's own folder.</summary>
    public ProjectFolderImpl(IProject project, IProjectFolder parentFolder, FileSystemPath location)
    {
      myProject = project;
      ParentFolder = parentFolder;
      Location = location;
    }

    public string Name => Location.Name;
    public FileSystemPath Location { get; private set; }
    public IProjectFolder ParentFolder { get; private set; }
    public IProject GetProject() => myProject;
    public bool IsLinked => false;
    public bool IsValid() => ParentFolder == null || ParentFolder.GetSubItems().Contains(this) && ParentFolder.IsValid();

    public IEnumerable<IProjectFile> Files => GetSubItems().OfType<IProjectFile>();

    public IList<IProjectItem> GetSubItems()
    {
      lock (myItems)
        return myItems.ToArray();
    }

    public void Add(IProjectFile file) => Add((IProjectItem) file);
    public void Remove(IProjectFile file) => Remove((IProjectItem) file);

    public void Add(IProjectItem item)
    {
      lock (myItems)
        myItems.Add(item);
    }

    public void Remove(IProjectItem item)
    {
      lock (myItems)
        myItems.Remove(item);
    }

    public void DoRename(string newName) => Location = Location.Directory.Combine(newName);

    public void DoMove(IProjectFolder newParent)
    {
      ParentFolder?.Remove(this);
      newParent.Add(this);
      ParentFolder = newParent;
      Location = newParent.Location.Combine(Name);
    }

    public void Accept(RecursiveProjectVisitor visitor) => visitor.VisitProjectFolder(this);

    public override string ToString() => Location.FullPath;
  }
}
