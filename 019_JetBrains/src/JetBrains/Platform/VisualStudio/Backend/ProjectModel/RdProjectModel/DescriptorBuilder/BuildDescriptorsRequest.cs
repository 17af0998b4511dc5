/*
 * Carries the inputs of a descriptor build: the solution configuration and platform, a set of
 * unloaded project GUIDs, an optional project filter and an optional log file path.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Collections;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public class BuildDescriptorsRequest
  {
    [CanBeNull] private readonly FileSystemPath myLogFilePath;
    public ISolutionConfigurationAndPlatform SolutionConfigurationAndPlatform { get; }
    // MelbeTra disable once NotAccessedVariable
    [CanBeNull] public Func<IProjectMark, bool> ProjectFilter { get; }

    public JetHashSet<Guid> UnloadedProjectsGuids { get; }

    [CanBeNull]
    public FileSystemPath TryGetLogFilePath(ILogger logger)
    {
      if (!myLogFilePath.IsNullOrEmpty())
        return myLogFilePath;

      return !logger.IsTraceEnabled() ? null : Logger.LogFolderPath.Combine($@"MsBuild.VisualStudio\{DateTime.Now:yyyy-MM-dd-HH-mm-ss}.log");
    }

    public BuildDescriptorsRequest(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      JetHashSet<Guid> unloadedProjectsGuids, [CanBeNull]Func<IProjectMark, bool> projectFilter, [CanBeNull] FileSystemPath logFilePath = null)
    {
      SolutionConfigurationAndPlatform = solutionConfigurationAndPlatform;
      ProjectFilter = projectFilter;
      myLogFilePath = logFilePath;
      UnloadedProjectsGuids = unloadedProjectsGuids;
    }
  }
}
