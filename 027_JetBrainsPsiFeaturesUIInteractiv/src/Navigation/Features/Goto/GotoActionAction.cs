/*
 * Opens the find-an-action-by-name menu from any context. Execute defines a fresh lifetime under
 * the eternal one and builds the controller and its model on that lifetime. It then passes the
 * whole definition, not just its lifetime, to the menu, together with any search text already in
 * the context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Navigation.Goto.Controllers;
using JetBrains.Application.Navigation.Goto.GotoAction;
using JetBrains.Application.Threading;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.UI.Controls.GotoByName;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  /// <summary>
  /// Opens the popup of the actions of the context, found by name; the popup lives until it closes.
  /// </summary>
  [Action(typeof(Strings), "GotoActionAction_Text", Id = 48, VsShortcuts = new[] {"Control+Shift+A"}, IdeaShortcuts = new[] {"Control+Shift+A"})]
  public class GotoActionAction : IExecutableAction
  {
    // This returns true regardless of context, so the action is enabled everywhere.
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Nothing in this method terminates the definition. The definition goes on to
      // GotoByNameMenu, and the controller and model are built on its lifetime.
      var definition = Lifetime.Define(Lifetime.Eternal, "GotoActionAction");
      var controller = GotoActionController.CreateGotoActionController(definition.Lifetime, context.GetComponent<IShellLocks>(), context,
        new GotoByNameModel(definition.Lifetime), ModalDialogStrategy.Instance, Shell.Instance.GetComponent<DataContextHolder>());
      // The menu object is not stored; it is created only for what its constructor does.
      new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model,
        context.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(), context.GetData(GotoByNameDataConstants.CurrentSearchText));
    }
  }
}
