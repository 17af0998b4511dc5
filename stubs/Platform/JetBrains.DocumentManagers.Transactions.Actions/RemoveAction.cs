// Stand-in for the platform's transaction action that removes an item of a project, and with a file, its shared
// copies in other projects when asked: the item leaves the model when the action executes.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class RemoveAction
  {
    public RemoveAction(IProjectItem projectItem, IShellLocks locks, bool doRemoveSharedFiles)
    {
      ProjectItem = projectItem;
      Locks = locks;
      DoRemoveSharedFiles = doRemoveSharedFiles;
      Project = projectItem.GetProject();
      Location = projectItem.Location;
    }

    public IProjectItem ProjectItem { get; }
    public IProject Project { get; }
    public VirtualFileSystemPath Location { get; }
    public bool DoRemoveSharedFiles { get; }
    protected IShellLocks Locks { get; }

    /// <summary>The shared copies of the file in other projects, each with its project.</summary>
    public IList<KeyValuePair<IProjectItem, IProject>> ItemsAndProjects { get; } = new List<KeyValuePair<IProjectItem, IProject>>();

    /// <summary>Finds the shared copies to remove too.</summary>
    public virtual void Prepare()
    {
      if (DoRemoveSharedFiles && ProjectItem is IProjectFile file)
        foreach (var shared in file.GetSharedProjectFiles())
          if (!Equals(shared, file))
            ItemsAndProjects.Add(new KeyValuePair<IProjectItem, IProject>(shared, shared.GetProject()));
    }

    /// <summary>Takes the item, and the copies found, out of their folders.</summary>
    public virtual void Execute()
    {
      ProjectItem.ParentFolder?.Remove(ProjectItem);
      foreach (var pair in ItemsAndProjects)
        pair.Key.ParentFolder?.Remove(pair.Key);
    }

    public virtual void Commit()
    {
    }
  }
}
