/*
 * Gives a build-state element view a context menu and exposes its view model to data rules. The
 * menu's action ID comes from the ProjectEleementBuildStateContextMenuActionGroup definition, and
 * the menu is attached to view for the lifetime using the view model's threading. Element answers
 * data-rule requests with the view model under ProjectElementBuildStateData.VIEW_MODEL.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.Application.DataContext;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.DataContext;
using JetBrains.Util;
using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  public static class ProjectElementViewUtil
  {
    public static void AddContextMenu(UIElement element, Lifetime lifetime, RequestAdaptedViewModelBase automation, FrameworkElement view)
    {
      var actionBarManager = Shell.Instance.GetComponent<IActionBarManager>();
      var contextMenuActionId = actionBarManager.ActionManager.Defs.GetActionDef<ProjectEleementBuildStateContextMenuActionGroup>().ActionId;
      actionBarManager.AttachPopupMenuToAvalonElement(lifetime, view, contextMenuActionId, automation.Threading);

      element.AddHandler(GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) =>
      {
        // Leaving Handled false lets the routed event keep travelling so other elements can add
        // their own rules.
        args.Handled = false;
        var rules = DataRules.AddRule("ProjectRequestAdaptedCustomView", ProjectElementBuildStateData.VIEW_MODEL, automation);
        args.DataRules.AddRange(rules);
      }));
    }
  }
}
