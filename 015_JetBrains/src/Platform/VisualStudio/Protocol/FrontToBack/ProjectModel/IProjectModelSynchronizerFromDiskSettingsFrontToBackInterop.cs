/*
 * Settings side of syncing from disk. It exposes an observable ProjectSyncSettings property, plus
 * a getter and an async setter for the solution configuration and platform. It also holds a
 * property with the set of deferred project file paths, with async calls to add or remove one
 * path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop
  {
    IProperty<ProjectSyncSettings> ProjectSynchronizationSettings { get; }
    [NotNull] ISolutionConfigurationAndPlatform GetSolutionConfigurationAndPlatform();

    IProperty<IReadOnlySet<FileSystemPath>> DeferredProjectFilePaths { get; }
    Task AddDeferredProject(FileSystemPath projectFileLocation);
    Task RemovedDeferredProject(FileSystemPath projectFileLocation);

    Task SetSolutionConfigurationAndPlatformAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform);
  }
}
