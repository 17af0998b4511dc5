/*
 * Internal action that requests a deferred/non-deferred hierarchy dump through the hierarchy dump
 * interop. It is offered only when that interop exists and its IsDumpVsHierarchyDeferredAvailable
 * property currently holds true.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.ProjectModel
{
  [Action("Dump VsHierarchy deferred/notdeferred")]
  public class DumpVsHierarchyDeferredAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var host = context.TryGetComponent<IBackendToVisualStudioDumpVsHierarchyInterop>();
      // The null check comes first so the property is read only on a resolved interop. A missing
      // interop or a false value both disable the item.
      return host != null && host.IsDumpVsHierarchyDeferredAvailable.Value;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Execute resolves the interop with GetComponent, relying on Update having already found it.
      context.GetComponent<IBackendToVisualStudioDumpVsHierarchyInterop>().DumpVsHierarchyDeferred();
    }
  }
}
