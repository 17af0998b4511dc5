/*
 * Declares the main front-to-back interface through which Visual Studio drives the back end's
 * project model. Projects, references, files and folders are named by descriptors, and most
 * operations return Task, so the caller awaits the back end. The methods create and update
 * projects, update and find references, apply renames, moves and removals, and update file
 * properties and debugger settings. The back end reports projects to update through the
 * UpdateProjects signal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack
{
  public interface IVisualStudioToBackendInterop
  {
    /// <summary>
    /// Returns a search descriptor for the project it created or updated, annotated as never null.
    /// </summary>
    [NotNull]
    Task<IProjectSearchDescriptor> UpdateOrCreateProjectAsync([NotNull] IProjectDescriptor projectDescriptor,
      UpdateFlags flags);

    /// <summary>
    /// Takes one list entry per project: the project's descriptor paired with a list of reference
    /// descriptors, each with its properties.
    /// </summary>
    Task UpdateProjectReferencesAsync([NotNull] IList<
      Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>>
      descriptors, bool notifyChangeManager);

    /// <summary>
    /// Returns null when there is no match for the descriptor.
    /// </summary>
    [CanBeNull]
    IProjectToModuleReference FindProjectReference([NotNull] IProjectSearchDescriptor projectSearchDescriptor,
      [NotNull] IProjectReferenceDescriptor referenceDescriptor);

    [CanBeNull]
    IProjectToModuleReference FindProjectReferenceByName([NotNull] IProjectSearchDescriptor projectSearchDescriptor,
      [NotNull] string referenceName, TargetFrameworkId targetFrameworkId = null);

    [CanBeNull]
    IProjectToPackageReference FindProjectPackagesReference(
      [NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] NugetId nugetId, [CanBeNull] TargetFrameworkId targetFrameworkId);

    [CanBeNull]
    IProjectToProjectReference FindProjectToProjectReferenceByOutputPath(
      [NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] FileSystemPath referencedDllPath, [NotNull] TargetFrameworkId targetFrameworkId = null);

    Task AddReferenceAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      [NotNull] IProjectToModuleReferenceSearchDescriptor referenceSearchDescriptor);

    Task RemoveReferenceAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      [NotNull] IProjectToModuleReferenceDescriptor referenceDescriptor);

    /// <summary>
    /// Takes a list of rename requests and returns a list of them asynchronously.
    /// </summary>
    Task<IList<RenameRequest>> HandleRenameAsync(IList<RenameRequest> renames);
    Task HandleMoveProjectAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] IProjectSearchDescriptor parentSearchDescriptor);
    Task HandleRemoveProjectAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor);
    Task HandleRemoveAsync([NotNull] IList<IProjectFileOrFolderSearchDescriptor> removes);

    Task UpdateProjectFilePropertiesAsync(
      List<Tuple<IProjectSearchDescriptor, FileSystemPath, IProjectFileProperties>> fileProperties);

    Task UpdateProjectsAsync(
      [NotNull] IEnumerable<IProjectSearchDescriptor> projectSearchDescriptors, ProjectUpdateReason updateReason);

    /// <summary>
    /// Takes no arguments, unlike UpdateProjectsAsync, which takes an explicit set of descriptors
    /// and a reason.
    /// </summary>
    Task FireUpdateAllProjectsAsync();

    /// <summary>
    /// Takes the existing descriptors and asynchronously returns a sequence of descriptors.
    /// </summary>
    Task<IEnumerable<IProjectSearchDescriptor>> RemoveRedundantProjects(
      [NotNull] IEnumerable<IProjectSearchDescriptor> existingDescriptors);

    /// <summary>
    /// Each signal firing carries project descriptors paired with their UpdateFlags.
    /// </summary>
    ISignal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>> UpdateProjects { get; }
    Task UpdateVcxDebuggerPropertiesAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] VcxDebuggerProperties debuggerProperties);
    Task SetIsRoslynUsedToObtainReferences([NotNull] IProjectSearchDescriptor projectSearchDescriptor, bool isRoslynUsed);
  }

  /// <summary>
  /// Reason passed to UpdateProjectsAsync for why the projects are being updated.
  /// </summary>
  public enum ProjectUpdateReason
  {
    OnProjectAdd,
    OnActiveConfigurationChange,
    OnTargetFrameworkChange
  }
}
