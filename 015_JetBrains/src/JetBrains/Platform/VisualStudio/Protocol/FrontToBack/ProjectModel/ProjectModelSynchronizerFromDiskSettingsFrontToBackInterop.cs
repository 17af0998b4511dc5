/*
 * Declares front-to-back settings for syncing projects from disk. It exposes the sync settings and
 * deferred project paths as properties. It reads and sets the solution configuration and platform,
 * and adds or removes a deferred project by path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop
  {
    IProperty<ProjectSyncSettings> ProjectSynchronizationSettings { get; }
    /// <summary>
    /// A read-only set, so changes go through AddDeferredProject and RemovedDeferredProject.
    /// </summary>
    IProperty<IReadOnlySet<FileSystemPath>> DeferredProjectFilePaths { get; }

    /// <summary>
    /// Annotated as never null.
    /// </summary>
    [NotNull]
    ISolutionConfigurationAndPlatform GetSolutionConfigurationAndPlatform();
    Task AddDeferredProject(FileSystemPath projectFileLocation);
    Task RemovedDeferredProject(FileSystemPath projectFileLocation);
    Task SetSolutionConfigurationAndPlatformAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform);
  }

  /// <summary>
  /// Three sync modes, declared here beside the settings interface.
  /// </summary>
  public enum ProjectSyncMode
  {
    FULLY_COM,
    BACKEND_LOAD_COM_WRITE,
    FULLY_BACKEND
  }
}
