/*
 * Declares internal front-to-back actions. They reload the project model from the file system,
 * dump the wildcard container, and get a project model element's presentation.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Internal
{
  public interface IVisualStudioToBackendInternalActionsInterop
  {
    Task UpdateProjectModelFromFileSystemAsync(
      [NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform);

    /// <summary>
    /// Reloads only the given project file paths and takes a path for the log file.
    /// </summary>
    Task ReloadProjectsFromFileSystemAndCollectLogsAsync(
      [NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      JetHashSet<FileSystemPath> projectFilePaths, FileSystemPath logFilePath);

    Task DumpWildcardContainer();
    /// <summary>
    /// Returns the presentation as a string asynchronously.
    /// </summary>
    Task<string> TryGetProjectModelElementPresentation(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor);
  }
}
