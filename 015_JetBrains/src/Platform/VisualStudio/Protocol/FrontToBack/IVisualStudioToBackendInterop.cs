/*
 * Project-model calls into the backend. They create or update projects from descriptors, update
 * references and file properties, handle renames and removals, update batches of projects for a
 * ProjectUpdateReason, and set VC++ debugger properties. Every member except the Find* lookups and
 * the UpdateProjects signal returns a Task. The lookups are synchronous and marked CanBeNull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace Platform.VisualStudio.Protocol.FrontToBack
{
  /// <summary>
  /// Gives the reason a batch of projects is being updated; it is passed to UpdateProjectsAsync
  /// together with the descriptors.
  /// </summary>
  public enum ProjectUpdateReason
  {
    OnProjectAdd,
    OnActiveConfigurationChange,
    OnTargetFrameworkChange
  }

  public interface IVisualStudioToBackendInterop
  {
    /// <summary>
    /// Takes one project descriptor plus update flags and resolves to the resulting IProject, which
    /// is marked NotNull.
    /// </summary>
    [NotNull] Task<IProject> UpdateOrCreateProjectAsync([NotNull] IProjectDescriptor projectDescriptor, UpdateFlags flags);

    /// <summary>
    /// Each entry pairs a project with its list of (reference descriptor, reference properties)
    /// pairs. notifyChangeManager is a single flag that applies to the whole batch.
    /// </summary>
    Task UpdateProjectReferencesAsync([NotNull] IList<Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>> descriptors, bool notifyChangeManager);
    [CanBeNull] IProjectToModuleReference FindProjectReference([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] IProjectReferenceDescriptor referenceDescriptor);
    /// <summary>
    /// targetFrameworkId defaults to null when a caller omits it.
    /// </summary>
    [CanBeNull] IProjectToModuleReference FindProjectReferenceByName([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] string referenceName, TargetFrameworkId targetFrameworkId = null);
    [CanBeNull] IProjectToPackageReference FindProjectPackagesReference([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] NugetId nugetId, [CanBeNull] TargetFrameworkId targetFrameworkId);
    [CanBeNull] IProjectToProjectReference FindProjectToProjectReferenceByOutputPath([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] FileSystemPath referencedDllPath, [NotNull] TargetFrameworkId targetFrameworkId = null);

    /// <summary>
    /// Takes a batch of rename requests and resolves to a list of rename requests.
    /// </summary>
    Task<IList<RenameRequest>> HandleRenameAsync(IList<RenameRequest> renames);
    Task HandleRemoveAsync([NotNull] IList<IProjectFileOrFolderSearchDescriptor> removes);
    Task UpdateProjectFilePropertiesAsync(List<Tuple<IProjectSearchDescriptor, FileSystemPath, IProjectFileProperties>> fileProperties);

    Task UpdateProjectsAsync([NotNull] IEnumerable<IProjectSearchDescriptor> projectSearchDescriptors, ProjectUpdateReason updateReason);

    Task FireUpdateAllProjectsAsync();
    /// <summary>
    /// Receives the existing project descriptors and resolves to a sequence of descriptors.
    /// </summary>
    Task<IEnumerable<IProjectSearchDescriptor>> RemoveRedundantProjects([NotNull] IEnumerable<IProjectSearchDescriptor> existingDescriptors);

    // Use only for calls before backend is fully loaded, afterwards use ProjectsUpdatedFromDisk property from ProjectModelSynchronizerFromDisk instead
    ISignal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>> UpdateProjects { get; }

    Task UpdateVcxDebuggerPropertiesAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [NotNull] VcxDebuggerProperties debuggerProperties);
  }
}
