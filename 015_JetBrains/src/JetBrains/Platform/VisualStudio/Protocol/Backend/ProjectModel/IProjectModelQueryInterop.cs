/*
 * Declares a solution-level RPC contract for project-model queries on search descriptors: a parent
 * folder, the chain of parent folders, sub-items, and a file's build action for a target
 * framework.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IProjectModelQueryInterop
  {
    /// <summary>
    /// A single parent and the sub-items may be null, while the folder list and the build action
    /// are annotated as never null.
    /// </summary>
    [CanBeNull]
    IProjectFolderSearchDescriptor GetParentFolder([NotNull] IProjectFileOrFolderSearchDescriptor element);

    [NotNull]
    List<IProjectFolderSearchDescriptor> GetParentFolders(IProjectFileOrFolderSearchDescriptor element);

    [CanBeNull]
    IEnumerable<IProjectModelElementSearchDescriptor> GetSubItems([NotNull] IProjectFileOrFolderSearchDescriptor element);

    [NotNull]
    BuildAction GetBuildAction(IProjectFileSearchDescriptor projectFileDescriptor, TargetFrameworkId targetFrameworkId);
  }
}
