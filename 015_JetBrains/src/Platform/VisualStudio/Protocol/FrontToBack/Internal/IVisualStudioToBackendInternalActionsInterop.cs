/*
 * Internal actions on the backend. They update the project model from the file system for a
 * solution configuration and platform, reload a set of project files while writing logs to a given
 * path, and dump the wildcard container.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.FrontToBack.Internal
{
  public interface IVisualStudioToBackendInternalActionsInterop
  {
    Task UpdateProjectModelFromFileSystemAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform);

    Task ReloadProjectsFromFileSystemAndCollectLogsAsync(
      [NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      JetHashSet<FileSystemPath> projectFilePaths,
      FileSystemPath logFilePath);

    Task DumpWildcardContainer();
  }
}
