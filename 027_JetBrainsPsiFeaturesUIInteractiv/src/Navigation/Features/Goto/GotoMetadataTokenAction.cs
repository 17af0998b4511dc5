/*
 * Opens a go-to popup that looks up metadata tokens across the solution and its libraries. Update
 * enables the action whenever a solution is present, and GetRequirement asks for all documents to
 * be committed first. Execute builds the controller, its find-results wiring and a GotoByNameMenu.
 * It does so under a lifetime nested in the until-solution-close lifetime.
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
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.UI.Icons;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [Action(typeof (Strings), "GoToMetadataTokenActionText",
    Id = 1005)]
  public class GotoMetadataTokenAction : IExecutableAction, IActionWithExecuteRequirement
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var mySolution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // Unlike the silent return in the file-member actions, a missing solution here is reported
      // to the user in an error box.
      if (mySolution == null)
      {
        MessageBox.ShowError(Strings.CannotExecuteTheGoToMetadataTokenBecause_Text);
        return;
      }

      var locks = Shell.Instance.GetComponent<JetBrains.Application.Threading.IShellLocks>();

      Action<LifetimeDefinition> action = (definition) =>
        {
          // SolutionAndLibraries widens the search beyond solution sources; the other go-to
          // actions in this folder pass SolutionOnly.
          var controller = GotoMetadataTokenController.CreateController(definition.Lifetime, mySolution,
            LibrariesFlag.SolutionAndLibraries,
            locks, false, context.GetComponent<IMainWindowPopupWindowContext>());

          // The factory gets a null resolve context, where the file-member action passes the
          // resolve context of its source file.
          var factory = new GotoToFindResultFactory(mySolution, null, GotoDeclaredElementsDescriptorFactory.Instance);
          controller.EnableShow(definition, factory, false);

          // The menu is seeded with whatever search text the data context holds under
          // CurrentSearchText, which may be absent.
          new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model,
            Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(),
            context.GetData(GotoByNameDataConstants.CurrentSearchText));
        };

      // Closing the solution ends the popup lifetime and, with it, the controller and menu bound
      // to it.
      Lifetime.Define(mySolution.GetSolutionLifetimes().UntilSolutionCloseLifetime, action);
    }

    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CommitAllDocumentsRequirement.TryGetInstance(dataContext);
    }
  }
}
