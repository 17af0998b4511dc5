/*
 * Declares enumerations for copy modes, solution tree entry kinds, message box buttons and
 * answers, navigation targets and notification severities.
 */
namespace JetBrains.Rider.Model {
  using JetBrains.Rider.Model.Notifications;
  
  public enum CopyAction { 
    CopyAlways, 
    CopyIfNewer, 
    DoNotCopy, 
  }
  
  public enum EntityType { 
    Solution, 
    SolutionFolder, 
    Project, 
    ProjectFile, 
    ProjectFolder, 
    UnloadedProject, 
    ReferencesFolder, 
    InternalReferencesFolder, 
    FrameworksFolder, 
    Reference, 
    UnresolvedReference, 
    Dependency, 
    DependencyError, 
    DependencyReference, 
  }
  
  public enum MessageBoxType { 
    OK, 
    YESNO, 
    OKCANCEL, 
  }
  
  public enum NavigationType { 
    Editor, 
    ToolWindow, 
  }
  
  /// <summary>
  /// Values are implicit and follow declaration order, so OK is 3; inserting or reordering members
  /// changes them.
  /// </summary>
  public enum Response { 
    YES, 
    NO, 
    CANCEL, 
    OK, 
  }
}
namespace JetBrains.Rider.Model.Notifications {
  public enum NotificationEntryType { 
    ERROR, 
    WARN, 
    INFO, 
  }
}
