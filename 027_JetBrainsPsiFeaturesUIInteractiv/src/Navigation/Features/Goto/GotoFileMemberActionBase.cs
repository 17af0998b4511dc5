/*
 * Opens a go-to popup that searches the members of one file: the file in the active editor, or
 * else the selected project item. Execute resolves the solution and source file. Under a lifetime
 * nested in the solution lifetime, it then asks the subclass's CreateController for a controller
 * and wraps that controller's model in a GotoByNameMenu. When the context already supplies a
 * controller under FileMemberController, Execute only toggles that controller's checkbox. C++
 * files skip the cache update and get an empty execute requirement.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.ActivityTrackingNew;
using JetBrains.Application.DataContext;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  public abstract class GotoFileMemberActionBase : IExecutableAction, IActionWithExecuteRequirement
  {
    /// <summary>
    /// Data key for a running goto controller; Update and Execute both probe it to tell a repeat
    /// invocation from a first one.
    /// </summary>
    public static readonly DataConstant<GotoByNameController> FileMemberController = new DataConstant<GotoByNameController>("CurrentGotoController");

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var myController = context.GetData(FileMemberController);
      // A repeat invocation flips the model's checkbox and records the statistic, then stops; the
      // ?. skips tracking when no statistics component exists.
      if (myController != null)
      {
        context.TryGetComponent<Application.ActivityTrackingNew.UsageStatistics>()?.TrackAction("GotoClassMember.Twice");
        myController.Model.IsCheckBoxChecked.Value = !myController.Model.IsCheckBoxChecked.Value;
        return;
      }

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      IProjectFile projectFile = null;
      var textControl = context.GetData(TextControlDataConstants.TEXT_CONTROL);
      // The file behind the active editor wins, and the selected project model element is only the
      // fallback; anything that is not a valid IProjectFile ends the action silently.
      if (textControl != null)
        projectFile = DocumentManager.GetInstance(solution).TryGetProjectFile(textControl.Document);

      if (projectFile == null)
        projectFile = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENT) as IProjectFile;
      if (projectFile == null || !projectFile.IsValid())
        return;

      var psiSourceFile = projectFile.ToSourceFile();
      if (psiSourceFile == null)
        return;

      // Non-C++ files get the PSI caches updated before the popup is built; C++ files skip this,
      // matching the C++ check in GetRequirement.
      if (!projectFile.LanguageType.Is<CppProjectFileType>())
      {
        solution.GetPsiServices().Caches.Update();
      }

      Action<LifetimeDefinition> action = definition =>
      {
        var popupWindowContext = context.GetComponent<IMainWindowPopupWindowContext>();
        GotoByNameController controller = CreateController(definition.Lifetime, psiSourceFile, popupWindowContext, context);
        // Create and show GotoByName dialog
        var menu = new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model, context.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow());
        var findResultsFactory = new GotoToFindResultFactory(solution, psiSourceFile.GetResolveContext(), GotoDeclaredElementsDescriptorFactory.Instance);
        // Only a GotoSearchController is wired to the find-results factory; other controller types
        // still get the menu, without that hookup.
        if (controller is GotoSearchController gotoSearchController)
          gotoSearchController.EnableShow(definition, findResultsFactory, true);
      };

      // The popup lifetime hangs off the solution lifetime, so either the popup itself or solution
      // close ends it.
      Lifetime.Define(solution.GetLifetime(), action);
    }

    /// <summary>
    /// Subclasses build a controller bound to lt, which ends with the popup or with the solution;
    /// the returned controller's Model is what the menu displays.
    /// </summary>
    protected abstract GotoByNameController CreateController(Lifetime lt, IPsiSourceFile psiSourceFile, IMainWindowPopupWindowContext mainWindowContext, IDataContext context);

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      if (context.GetData(ProjectModelDataConstants.SOLUTION) == null)
        return false;
      // Any one of an editor, an existing controller or a source file enables the action. Execute
      // can still return silently, for example when only a source file is given and the selected
      // element is not a project file.
      return context.CheckAnyNotNull(TextControlDataConstants.TEXT_CONTROL, FileMemberController, PsiDataConstants.SOURCE_FILE);
    }

    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      if (IsInCppFile(dataContext))
        return EmptyRequirement.Instance;

      return CurrentPsiFileRequirement.FromDataContext(dataContext);
    }

    private static bool IsInCppFile(IDataContext dataContext)
    {
      // Looks only at the selected project model element, not at the editor document that Execute
      // tries first.
      var projectFile = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENT) as IProjectFile;
      return projectFile != null && projectFile.LanguageType.Is<CppProjectFileType>();
    }
  }
}
