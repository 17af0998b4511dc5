/*
 * Offers an immediate hierarchy dump and a deferred one; IsDumpVsHierarchyDeferredAvailable is an
 * observable flag that callers can watch before using the deferred call.
 */
using System.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IBackendToVisualStudioDumpVsHierarchyInterop
  {
    Task DumpVsHierarchy();

    IViewableProperty<bool> IsDumpVsHierarchyDeferredAvailable { get; }

    Task DumpVsHierarchyDeferred();
  }
}
