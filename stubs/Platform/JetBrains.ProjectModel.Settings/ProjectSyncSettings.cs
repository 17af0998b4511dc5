// Stand-in for the platform's settings of the synchronization of projects with the disk: whether the backend can read
// projects from disk, whether projects are left to Visual Studio unless named otherwise, the projects named, and the
// extensions of project files that the backend doesn't read.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Settings
{
  public class ProjectSyncSettings
  {
    public bool IsBackendCapableOfSync { get; set; }

    public bool UseVisualStudioByDefault { get; set; } = true;

    /// <summary>By project file: true where Visual Studio loads the project, false where the backend reads it from disk.</summary>
    public Dictionary<VirtualFileSystemPath, bool> UseVisualStudioForProjects { get; set; } = new Dictionary<VirtualFileSystemPath, bool>();

    /// <summary>With the dot, as ".vcxproj".</summary>
    public List<string> UnsupportedOnBackendProjectExtensions { get; set; } = new List<string>();
  }
}
