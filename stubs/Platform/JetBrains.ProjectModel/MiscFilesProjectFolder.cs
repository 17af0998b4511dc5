// Stand-in for the platform's project of a solution's miscellaneous files, those outside its projects: a folder of no project.
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  /// <summary>
  /// Keeps files in a locked list, handing out copies; it has a fixed name, no place, parent or
  /// project, and refuses renaming or moving.
  /// </summary>
  public sealed class MiscFilesProjectFolder : IProjectFolder
  {
    private readonly List<IProjectFile> myFiles = new List<IProjectFile>();

    public IEnumerable<IProjectFile> Files
    {
      get
      {
        lock (myFiles)
          return myFiles.ToArray();
      }
    }

    public void Add(IProjectFile file)
    {
      lock (myFiles)
        myFiles.Add(file);
    }

    public void Remove(IProjectFile file)
    {
      lock (myFiles)
        myFiles.Remove(file);
    }

    public string Name => "Misc Files";
    public JetBrains.Util.FileSystemPath Location => JetBrains.Util.FileSystemPath.Empty;
    public IProjectFolder ParentFolder => null;
    public IProject GetProject() => null;
    public bool IsLinked => false;
    public bool IsValid() => true;
    public IList<IProjectItem> GetSubItems() => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<IProjectItem>(Files));
    public void Add(IProjectItem item) => Add((IProjectFile) item);
    public void Remove(IProjectItem item) => Remove((IProjectFile) item);
    public void DoRename(string newName) => throw new System.InvalidOperationException("The miscellaneous files are not renamed");
    public void DoMove(IProjectFolder newParent) => throw new System.InvalidOperationException("The miscellaneous files are not moved");
    public void Accept(RecursiveProjectVisitor visitor) => visitor.VisitProjectFolder(this);
  }
}
