// Stand-in for the platform's transaction action that copies an item of a project into a folder: when it executes,
// the copies are made in the model and on disk, each file's document copied by CopyDocument.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class CopyAction
  {
    public CopyAction(IProjectItem projectItem, IProjectFolder newParentItem, IShellLocks locks)
    {
      ProjectItem = projectItem;
      NewParentItem = newParentItem;
      Locks = locks;
    }

    public IProjectItem ProjectItem { get; }
    public IProjectFolder NewParentItem { get; }
    protected IShellLocks Locks { get; }

    /// <summary>The copies, the item's first.</summary>
    public IList<IProjectItem> CreatedItems { get; } = new List<IProjectItem>();

    public virtual void Execute() => Copy(ProjectItem, NewParentItem);

    private void Copy(IProjectItem item, IProjectFolder target)
    {
      var location = target.Location.Combine(item.Name);
      if (item is IProjectFile file)
      {
        if (!location.ExistsFile)
          location.WriteAllText("");
        var copy = new ProjectFileImpl(target, location);
        target.Add(copy);
        CreatedItems.Add(copy);
        CopyDocument(file, copy);
      }
      else if (item is IProjectFolder folder)
      {
        location.CreateDirectory();
        var copy = new ProjectFolderImpl(target.GetProject(), target, location);
        target.Add(copy);
        CreatedItems.Add(copy);
        foreach (var subItem in folder.GetSubItems())
          Copy(subItem, copy);
      }
    }

    public virtual void Prepare()
    {
    }

    public virtual void Commit() => DoCommit();

    protected virtual void DoCommit()
    {
    }

    protected virtual void CopyDocument(IProjectFile oldProjectFile, IProjectFile newProjectFile) =>
      newProjectFile.Location.WriteAllBytes(oldProjectFile.Location.ReadAllBytes());
  }
}
