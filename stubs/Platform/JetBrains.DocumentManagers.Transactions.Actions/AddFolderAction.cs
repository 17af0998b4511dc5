// Stand-in for the platform's transaction action that adds a folder to a project folder: the folder is put into the
// model when the action executes, and the host's own action commits it to the project.
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class AddFolderAction
  {
    public AddFolderAction(IProjectFolder parentFolder, string name, VirtualFileSystemPath folderPath, IShellLocks locks)
    {
      ParentFolder = parentFolder;
      Name = name;
      AddedFolderPath = folderPath ?? parentFolder.Location.Combine(name);
      Locks = locks;
    }

    public IProjectFolder ParentFolder { get; }
    public string Name { get; }
    public VirtualFileSystemPath AddedFolderPath { get; }
    protected IShellLocks Locks { get; }

    /// <summary>The folder that the action put into its parent; null before it executes.</summary>
    public IProjectFolder AddedProjectFolder { get; private set; }

    public virtual void Execute()
    {
      var folder = new ProjectFolderImpl(ParentFolder.GetProject(), ParentFolder, AddedFolderPath);
      ParentFolder.Add(folder);
      AddedProjectFolder = folder;
    }

    public virtual void Prepare()
    {
    }

    public virtual void Commit()
    {
    }
  }
}
