using System.Collections.Generic;
using System.Linq;
using JetBrains.Util;
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.Util
{
  /// <summary>
  /// Links project instance ids to the requested project they were built for.
  /// </summary>
  public class ProjectInstanceIdStorage
  {
    private readonly IList<FileSystemPath> myProjectPaths;
    private readonly Dictionary<int, FileSystemPath> myProjectsById = new Dictionary<int, FileSystemPath>();

    public ProjectInstanceIdStorage(IList<FileSystemPath> projectPaths)
    {
      myProjectPaths = projectPaths;
    }

    /// <summary>
    /// A requested project's instance is linked to that project, any other instance to the project
    /// of its parent; an instance whose parent is not linked stays unknown. Parents must come first.
    /// </summary>
    public void AddBuildEvent(ProjectStartedEventArgs projectStarted)
    {
      var projectPath = FileSystemPath.TryParse(projectStarted.ProjectFile);
      var parentContext = projectStarted.ParentProjectBuildEventContext;
      FileSystemPath parentProject = null;
      if (!myProjectPaths.Contains(projectPath) &&
          (parentContext == null || !myProjectsById.TryGetValue(parentContext.ProjectInstanceId, out parentProject)))
        return;
      myProjectsById[projectStarted.BuildEventContext.ProjectInstanceId] = parentProject ?? projectPath;
    }

    /// <summary>
    /// Null for an unknown instance.
    /// </summary>
    public FileSystemPath GetProject(int projectInstanceId)
    {
      FileSystemPath project;
      return myProjectsById.TryGetValue(projectInstanceId, out project) ? project : null;
    }

    public string Dump()
    {
      return string.Join("; ", myProjectsById.Select(x => $"{x.Key}: {x.Value}"));
    }
  }
}
