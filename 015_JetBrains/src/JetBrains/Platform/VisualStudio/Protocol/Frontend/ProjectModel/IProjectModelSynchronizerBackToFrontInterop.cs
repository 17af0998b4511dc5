/*
 * Answers two synchronous yes-or-no questions about a project-model element given by a search
 * descriptor: whether its hierarchy item is found, and whether it is shared.
 */
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionInstanceComponentInterface]
  public interface IProjectModelSynchronizerBackToFrontInterop
  {
    bool TryFindHierarchyItemByProjectItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor,
      bool forceBackgroundLoad);
    /// <summary>
    /// Only this call defaults forceBackgroundLoad to false; the lookup requires callers to pass it
    /// explicitly.
    /// </summary>
    bool IsSharedItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor, bool forceBackgroundLoad = false);
  }
}
