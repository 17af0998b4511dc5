/*
 * Opens a go-to-symbol popup over solution sources. Update enables the action whenever a solution
 * is present, and GetRequirement asks for all documents to be committed. Without a solution,
 * Execute shows an error box. Otherwise it builds the controller, the find-results factory and a
 * GotoByNameMenu inside a compilation-context cookie. All of this runs under a lifetime nested in
 * the until-solution-close lifetime.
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
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ActionExtensions;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.UI.Icons;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [ActionWithPsiContext(
    typeof (Strings), "GoToSymbol_Text",
    VsShortcuts = new[] {"Alt+Shift+T"},
    IdeaShortcuts = new[] {"Shift+Control+Alt+N"},
    Id = 46, Kind = CompilationContextKind.DeclaredElementAndOrFile)]
  public class GotoSymbolAction : IExecutableAction, IActionWithExecuteRequirement
  {
    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CommitAllDocumentsRequirement.TryGetInstance(dataContext);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var mySolution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (mySolution == null)
      {
        MessageBox.ShowError(Strings.CannotExecuteTheGoToActionBecauseThere_Text);
        return;
      }

      Action<LifetimeDefinition> action = (definition) =>
      {
        var popupWindowContext = context.GetComponent<IMainWindowPopupWindowContext>();
        // This one resolve context drives both the cookie and the find-results factory, so the
        // search and the shown results share one compilation context.
        var moduleReferenceResolverContext = context.GetContext();
        // The controller, factory and menu are all built while the cookie is active; the cookie is
        // disposed as soon as the menu has been constructed.
        using (CompilationContextCookie.GetOrCreate(moduleReferenceResolverContext))
        {
          // The controller and its items provider share the popup lifetime; the provider is given
          // the whole solution, not a single file.
          var controller = new GotoSymbolController(definition.Lifetime, mySolution,
            LibrariesFlag.SolutionOnly, popupWindowContext, new GotoSymbolItemsProvider(definition.Lifetime, mySolution, true));
          var factory = new GotoToFindResultFactory(mySolution, moduleReferenceResolverContext , GotoSymbolDescriptorFactory.Instance);
          controller.EnableShow(definition, factory, false);
          // Initial search text comes from GotoByNameModelManager, which receives both the context
          // and the new controller, rather than straight from CurrentSearchText.
          new GotoByNameMenu(
            context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model,
            Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(),
            mySolution.GetComponent<GotoByNameModelManager>().GetSearchTextData(context, controller));
        }
      };

      // Ending the solution lifetime ends this popup lifetime and every object created on it
      // above.
      Lifetime.Define(mySolution.GetSolutionLifetimes().UntilSolutionCloseLifetime, action);
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);
    }
  }
}
