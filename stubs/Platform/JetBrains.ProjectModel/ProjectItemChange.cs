// Stand-in for the platform's change of a project item (its file or folder added, removed or changed).
namespace JetBrains.ProjectModel
{
  public class ProjectItemChange : ProjectModelChange
  {
    private JetBrains.Util.FileSystemPath myOldLocation;

    public ProjectItemChange(IProjectItem projectItem) : base(projectItem, false)
    {
      ProjectItem = projectItem;
    }

    /// <summary>A change of the kind, with the changes inside it; the old folder and the persistent id are for reading only.</summary>
    public ProjectItemChange(ProjectModelChange[] deltas, IProjectItem projectItem, IProjectFolder oldParentFolder, ProjectModelChangeType type,
      JetBrains.Util.FileSystemPath oldLocation, object persistentId) : base(projectItem, type == ProjectModelChangeType.REMOVED, deltas)
    {
      ProjectItem = projectItem;
      ChangeType = type;
      myOldLocation = oldLocation;
    }

    public ProjectModelChangeType ChangeType { get; }

    /// <summary>Where the item was before the change; its location when it didn't move.</summary>
    public JetBrains.Util.FileSystemPath OldLocation
    {
      get => myOldLocation ?? ProjectItem.Location;
      set => myOldLocation = value;
    }

    /// <summary>True for a file whose contents were changed on disk, outside the IDE's editors.</summary>
    public bool IsContentsExternallyChanged { get; set; }

    /// <summary>True for an item moved into its folder from another place.</summary>
    public bool IsMovedIn { get; set; }

    /// <summary>True for an item moved out of its folder to another place.</summary>
    public bool IsMovedOut { get; set; }

    public IProjectItem ProjectItem { get; }
  }
}
