// Stand-in for the platform's transaction action that renames an item of a project (and the files that depend on a
// renamed file, when asked): the names and places before and after are kept for each item.
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.Transactions.Actions
{
  public class RenameAction
  {
    public RenameAction(IProjectItem projectItem, string newName, bool renameDependant)
    {
      RootProjectItem = projectItem;
      NewName = newName;
      RenameDependant = renameDependant;
      ProjectItemData[projectItem] = new RenameItemData(projectItem.Name, newName, projectItem.Location,
        projectItem.Location.Directory.Combine(newName));
    }

    public IProjectItem RootProjectItem { get; }
    public string NewName { get; }
    public bool RenameDependant { get; }

    /// <summary>Each renamed item with its names and places.</summary>
    public Dictionary<IProjectItem, RenameItemData> ProjectItemData { get; } = new Dictionary<IProjectItem, RenameItemData>();

    /// <summary>The model operations that the action does.</summary>
    protected ProjectItemOperations Operations { get; } = new ProjectItemOperations();

    public virtual void Prepare()
    {
    }

    /// <summary>Gives each item its new name in the model.</summary>
    public virtual void Execute()
    {
      foreach (var pair in ProjectItemData)
        Operations.DoRename(pair.Key, pair.Value.NewName);
    }

    public virtual void Commit()
    {
    }

    public sealed class RenameItemData
    {
      public RenameItemData(string oldName, string newName, VirtualFileSystemPath oldLocation, VirtualFileSystemPath newLocation)
      {
        OldName = oldName;
        NewName = newName;
        OldLocation = oldLocation;
        NewLocation = newLocation;
      }

      public string OldName { get; }
      public string NewName { get; }
      public VirtualFileSystemPath OldLocation { get; }
      public VirtualFileSystemPath NewLocation { get; }
    }

    public sealed class ProjectItemOperations
    {
      public void DoRename(IProjectItem projectItem, string name) => projectItem.DoRename(name);
    }
  }
}
