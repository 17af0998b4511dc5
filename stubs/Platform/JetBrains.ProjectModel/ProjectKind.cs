// Stand-in for the platform's kinds of projects in a solution.
namespace JetBrains.ProjectModel
{
  public enum ProjectKind
  {
    /// <summary>A project with a project file that is built.</summary>
    REGULAR,

    /// <summary>This version's name of a regular project.</summary>
    PHYSICAL_PROJECT = REGULAR,

    /// <summary>Another version's name of a regular project.</summary>
    REGULAR_PROJECT = REGULAR,

    SOLUTION_FOLDER,

    WEB_SITE,
    /// <summary>A folder that stands as a project.</summary>
    FAKE_FOLDER,

    /// <summary>A project that could not be read.</summary>
    INVALID,

    /// <summary>A folder on the disk opened as a project, with no project file.</summary>
    OPEN_FOLDER,

    /// <summary>A project whose project file is not there.</summary>
    MISSING_PROJECT
  }
}
