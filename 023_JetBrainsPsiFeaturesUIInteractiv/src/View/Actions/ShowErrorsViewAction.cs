/*
 * Menu action, inserted first in the Windows menu, that brings up the solution errors view through
 * an ISweaViewActivator component.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.TreeModels;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [Action(typeof(Strings), nameof(Strings.SolutionErrorsActionText), Id = 12, Icon = typeof(SolutionAnalysisThemedIcons.SolutionAnalysisToolWindow))]
  public class ShowErrorsViewAction : IExecutableAction, IInsertFirst<WindowsMenu>
  {
    /// <summary>
    /// Available only when an ISweaViewActivator can be resolved from the context.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.TryGetComponent<ISweaViewActivator>() != null;

    /// <summary>
    /// GetComponent is used without a null check because Update has already confirmed the component
    /// exists.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      context.GetComponent<ISweaViewActivator>().Activate();
  }
}
