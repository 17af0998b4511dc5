/*
 * Drives Solution Explorer navigation: it can show one element, optionally activating the window,
 * or collapse nodes in bulk from a sequence of requests, and both calls report success as a bool.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface ISolutionExplorerInterop
  {
    bool ShowInSolutionExplorer([CanBeNull]IProjectModelElementSearchDescriptor projectItem, bool activate = false);

    bool CollapseInSolutionExplorer(IEnumerable<CollapseRequest> collapseRequests);
  }
}
