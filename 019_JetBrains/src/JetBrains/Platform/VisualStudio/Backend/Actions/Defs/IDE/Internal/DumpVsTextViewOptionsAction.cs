/*
 * Internal Visual Studio group action that asks the shell actions interop to dump the options of
 * the Visual Studio text view. It is enabled by the presence of a last focused text control,
 * checked in an Update marked as needing the main thread.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action("Dump VS Text Editor Options")]
  public class DumpVsTextViewOptionsAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The item is enabled only while LastFocusedTextControl holds a value. Whether the interop
      // exists does not affect availability.
      return context.GetComponent<ITextControlManager>().LastFocusedTextControl.Value != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call makes the dump a no-op when the interop can't be resolved.
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.DumpVsTextViewOptions();
    }
  }
}
