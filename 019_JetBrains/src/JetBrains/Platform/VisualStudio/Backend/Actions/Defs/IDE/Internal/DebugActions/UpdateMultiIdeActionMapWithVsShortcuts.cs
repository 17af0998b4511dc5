using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.DebugActions
{
  /// <summary>
  /// Asks the IDE to write Visual Studio's shortcuts into the action map that the IDEs share.
  /// </summary>
  [Action("Update Multi-IDE Action Map with VS Shortcuts")]
  public class UpdateMultiIdeActionMapWithVsShortcuts : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>().UpdateMultiIdeActionMapWithVsShortcuts();
    }
  }
}
