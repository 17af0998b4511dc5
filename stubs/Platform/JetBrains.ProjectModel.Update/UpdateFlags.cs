// Stand-in for the platform's flags of a project model update.
using System;

namespace JetBrains.ProjectModel.Update
{
  [Flags]
  public enum UpdateFlags
  {
    Default = 0,
    /// <summary>The update reads a project as the solution loads.</summary>
    IsLoadUpdate = 1,

    /// <summary>The names of the project's files are read again.</summary>
    UpdateFileNames = 2,

    /// <summary>The update after the solution's layout is known.</summary>
    AfterLayout = 4,

    /// <summary>The update starts the background update of many projects.</summary>
    StartBackgroundBulkUpdate = 8,

    /// <summary>The project's files and folders are synchronized in full.</summary>
    FinalSynchronization = 16,

    /// <summary>The project's files and folders are read again from the disk.</summary>
    SynchronizeFilesAndFolders = 32,

    /// <summary>Statistics of the references waiting to be resolved are collected.</summary>
    CollectPendingReferencesResolvingStatistics = 64,

    /// <summary>The project's model is read again from the host.</summary>
    UpdateProjectModel = 128,

    /// <summary>The project's output properties and its references are read again.</summary>
    UpdateOutputPropertiesAndReferences = 256,

    /// <summary>The items excluded from the project are read again.</summary>
    UpdateExcludeFromProject = 512,

    /// <summary>Whether the project is of another kind now is checked.</summary>
    UpdateCheckProjectKind = 1024
  }
}
