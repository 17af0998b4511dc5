/*
 * Bundles the inputs for building project descriptors: the solution configuration and platform,
 * the GUIDs of unloaded projects, an optional filter that can narrow which projects are loaded,
 * and an optional log file path.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public class BuildDescriptorsRequest
  {
    public ISolutionConfigurationAndPlatform SolutionConfigurationAndPlatform { get; }

    /// <summary>
    /// Filter which may reduce the amount of loaded projects.
    /// </summary>
    [CanBeNull]
    public Func<IProjectMark, bool> ProjectFilter { get; }

    /// <summary>
    /// List of unloaded projects.
    /// </summary>
    public JetHashSet<Guid> UnloadedProjectsGuids { get; }

    /// <summary>
    /// Log file for process.
    /// </summary>
    [CanBeNull]
    public FileSystemPath LogFilePath { get; }

    /// <summary>
    /// Each argument is stored as given, with no checks. The unloaded-projects set is kept by
    /// reference, so the caller and the request share one set. The filter and the log path may be
    /// null.
    /// </summary>
    public BuildDescriptorsRequest(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      JetHashSet<Guid> unloadedProjectsGuids,
      [CanBeNull] Func<IProjectMark, bool> projectFilter,
      [CanBeNull] FileSystemPath logFilePath)
    {
      SolutionConfigurationAndPlatform = solutionConfigurationAndPlatform;
      ProjectFilter = projectFilter;
      LogFilePath = logFilePath;
      UnloadedProjectsGuids = unloadedProjectsGuids;
    }
  }
}
