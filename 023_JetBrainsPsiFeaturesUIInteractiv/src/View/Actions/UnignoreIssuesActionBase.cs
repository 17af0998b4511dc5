/*
 * Shared logic for stopping the ignoring of issues. Update defers to AnyErrorsInContext with true,
 * and Execute passes false to SetIgnoreOnIssues. Both helpers come from OnIssuesActionBase.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  public class UnignoreIssuesActionBase : OnIssuesActionBase, IExecutableAction, INeedMainThreadToUpdateAction
  {
    /// <summary>
    /// Used as the identifier in UnignoreIssuesAction's Action attribute.
    /// </summary>
    public const string ACTION_ID = "ErrorsView.UnignoreIssues";
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      AnyErrorsInContext(context, true);

    public override void Execute(IDataContext context, DelegateExecute nextExecute) => SetIgnoreOnIssues(context, false);
  }
}
