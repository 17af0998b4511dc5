/*
 * Opens a popup listing recently used files of the open solution. Execute creates a lifetime
 * nested in the until-solution-close lifetime and passes it to OnClickImpl. OnClickImpl builds a
 * model, lets GotoRecentFilesController attach to it and hands the same model to a GotoByNameMenu.
 * Update enables the action only while a solution is present.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToRecentFiles;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.UI.Icons;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [Action(
    typeof (Strings), "RecentFilesActionText",
    IdeaShortcuts = new[]{"Control+E"},
    VsShortcuts = new[]{"Control+Oemcomma"},
    Id = 21)]
  public class GotoRecentFilesAction : IExecutableAction, IActionWithUpdateRequirement, IActionWithExecuteRequirement
  {
    // This one method serves both requirement interfaces the class declares, so update and execute
    // both get the commit-all-documents requirement.
    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CommitAllDocumentsRequirement.TryGetInstance(dataContext);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // Without a solution the failure goes to the logger, not to an error box as in the other
      // go-to actions.
      if (solution == null)
      {
        Logger.Fail("Cannot execute the Go to recent files because there's no solution open.");
        return;
      }

      Action<LifetimeDefinition> action = (definition => OnClickImpl(definition, solution, context));
      Lifetime.Define(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime, action);
    }

    // Here the controller and the menu are linked only through the model created in this method,
    // and all three are bound to definition.Lifetime.
    private void OnClickImpl(LifetimeDefinition definition, ISolution solution, IDataContext context)
    {
      var popupWindowContext = context.GetComponent<IMainWindowPopupWindowContext>();
      var model = new GotoByNameModel(definition.Lifetime);
      GotoRecentFilesController.Create(definition.Lifetime, model, popupWindowContext, solution, LibrariesFlag.SolutionOnly);
      // Create and show GotoByName dialog
      new GotoByNameMenu(
        context.GetComponent<GotoByNameMenuComponent>(), definition, model,
        context.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow());
    }

    // Enabled whenever the context holds a solution; nothing else is checked.
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);
    }
  }
}
