// Stand-in for the platform's transaction action that moves an item of a project into another folder: the item
// and what it holds move in the model when the action executes, their old places kept.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class MoveAction
  {
    /// <summary>Each moved item with its place before the move.</summary>
    protected readonly Dictionary<IProjectItem, VirtualFileSystemPath> myProjectItem2OldLocation = new Dictionary<IProjectItem, VirtualFileSystemPath>();

    public MoveAction(IProjectItem projectItem, IProjectFolder newParentItem, IShellLocks locks)
    {
      InitialProjectItem = projectItem;
      NewParentItem = newParentItem;
      OldParentItem = projectItem.ParentFolder;
      Locks = locks;
    }

    public IProjectItem InitialProjectItem { get; }
    public IProjectFolder NewParentItem { get; }
    public IProjectFolder OldParentItem { get; }
    protected IShellLocks Locks { get; }

    public virtual void Prepare()
    {
      myProjectItem2OldLocation[InitialProjectItem] = InitialProjectItem.Location;
    }

    public virtual void Execute() => InitialProjectItem.DoMove(NewParentItem);

    public virtual void Commit()
    {
    }
  }
}
