/*
 * Opens a search popup driven by GotoStringController over solution sources only. Update enables
 * the action whenever a solution is present, and GetRequirement asks for all documents to be
 * committed. Without a solution, Execute shows an error box. Otherwise, under a lifetime nested in
 * the until-solution-close lifetime, it creates the controller and wires it to a find-results
 * factory. It then opens a GotoByNameMenu on the controller's model.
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
using JetBrains.Metadata.Reader.API;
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
  [Action(typeof(Strings), "GoToStrIngActionText",
    Id = 8182)]
  public class GotoStringAction : IExecutableAction, IActionWithExecuteRequirement
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var mySolution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (mySolution == null)
      {
        MessageBox.ShowError(Strings.CannotExecuteTheGoToStringBecauseThere_Text);
        return;
      }

      /* MelbeTra disable once UnusedVariable */
      var locks = context.GetComponent<JetBrains.Application.Threading.IShellLocks>();

      Action<LifetimeDefinition> action = (definition) =>
        {
          var popupWindowContext = context.GetComponent<IMainWindowPopupWindowContext>();
          // The popup context comes from the data context, and the controller shares the popup
          // lifetime, so both end with the popup or with solution close.
          var controller = GotoStringController.Create(definition.Lifetime, mySolution,
            LibrariesFlag.SolutionOnly, false, popupWindowContext);

          // Uses UniversalModuleReferenceContext.Instance as the resolve context and a freshly
          // created descriptor factory. The other actions here pass a file's context or null,
          // together with the shared Instance.
          var factory = new GotoToFindResultFactory(
            mySolution,
            UniversalModuleReferenceContext.Instance, 
            new GotoDeclaredElementsDescriptorFactory());
          // Find-results wiring happens before the menu exists; the menu is created last, on the
          // same controller model.
          controller.EnableShow(definition, factory, false);

          // Search text carried in the context under CurrentSearchText seeds the menu, if there is
          // any.
          new GotoByNameMenu(
            context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model,
            Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(),
            context.GetData(GotoByNameDataConstants.CurrentSearchText));
        };

      // The popup lifetime is a child of the until-solution-close lifetime, so closing the
      // solution also tears down the popup.
      Lifetime.Define(mySolution.GetSolutionLifetimes().UntilSolutionCloseLifetime, action);
    }

    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CommitAllDocumentsRequirement.TryGetInstance(dataContext);
    }
  }
}
