/*
 * Popup variant of the unignore action that keeps the base availability check and execution but
 * changes how it appears.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  [Action("ErrorsView.UnignoreIssuesPopup", typeof(Strings), nameof(Strings.StopIgnoringErrorSPopupActionText), Icon = typeof(SolutionAnalysisThemedIcons.UnignoreErrors), Id = 300)]
  public class UnignoreIssuesPopupAction : UnignoreIssuesActionBase, IExecutableAction
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var updateResult = base.Update(context, presentation, nextUpdate);

      // Visibility follows availability, so in the popup the item is hidden, not just disabled,
      // whenever the base Update returns false.
      presentation.Visible = updateResult;
      // Replaces the attribute's action text with a popup-specific string.
      presentation.Text = Strings.StopIgnoringErrors_Text;
      return updateResult;
    }
  }
}
