/*
 * Internal menu action that asks the shell actions interop to dump Visual Studio shared settings.
 * The zone marker ties its registration to the internal visibility zone. Unlike the settings dump
 * action, it does not implement INeedMainThreadToUpdateAction, so its Update is not marked as
 * needing the main thread.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action("Dump VS14+ Shared Settings")]
  [ZoneMarker(typeof(IInternalVisibilityZone))]
  public class DumpVsSharedSettingsAction : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    /// <summary>
    /// The item is enabled exactly when the shell actions interop is available from the context.
    /// Nothing else is checked.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call means nothing happens if the interop can't be resolved at
      // execution time.
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.DumpVsSharedSettings();
    }
  }
}
