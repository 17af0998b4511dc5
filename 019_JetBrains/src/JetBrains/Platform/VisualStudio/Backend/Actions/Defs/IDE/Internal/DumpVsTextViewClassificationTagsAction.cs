/*
 * Internal Visual Studio group action that asks the shell actions interop to dump the
 * classification tags of the Visual Studio text view. Its availability depends on whether some
 * text control is recorded as last focused, not on the interop being present. Execute therefore
 * still tolerates a missing interop.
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
  [Action("Dump VS Text Editor Classification Tags")]
  public class DumpVsTextViewClassificationTagsAction : IExecutableAction, INeedMainThreadToUpdateAction, IInsertLast<VisualStudioInternalGroup>
  {
    /// <summary>
    /// The item is enabled only when the text control manager reports a last focused text control.
    /// The manager is fetched with GetComponent, not TryGetComponent.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetComponent<ITextControlManager>().LastFocusedTextControl.Value != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The null-conditional call skips the dump when no interop is registered, because Update did
      // not check for one.
      context.TryGetComponent<IBackendToVisualStudioInternalShellActionsInterop>()?.DumpVsTextViewClassificationTags();
    }
  }
}
