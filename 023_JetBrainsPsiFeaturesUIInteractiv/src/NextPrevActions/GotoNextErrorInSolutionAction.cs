/*
 * Sets up the menu action for the next error or warning in the solution. Its update step picks the
 * menu text from the solution's analysis state, then leaves the rest of the update to the shared
 * base class.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using Strings = JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  // The next error's action, which the menu of code issues and the status bar's indicator name beside the previous one's;
  // its id is "GotoNextErrorInSolution".
  [Action(typeof(Strings), "NextErrorWarningActionText", VsShortcuts = new[] { "Alt+Shift+PageDown" }, IdeaShortcuts = new[] { "Alt+F12" })]
  public class GotoNextErrorInSolutionAction : GotoNextPrevInSolutionActionBase
  {
    public GotoNextErrorInSolutionAction()
      : base(true)
    {
    }

    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The solution comes from the data context of the menu, toolbar or key press that triggered
      // the update.
      ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // With no solution in the context, the action reports false at once and the base's update is
      // never asked.
      if (solution == null) return false;
      // The solution-wide text is shown only while the solution analysis configuration is enabled
      // and ready; in any other state the plain action text is used.
      if (solution.GetComponent<SolutionAnalysisConfiguration>().EnabledAndReady.Value)
        presentation.Text = Strings.NextErrorWarningInSolution_Text;
      else
        presentation.Text = Strings.NextErrorWarningActionText;
      // The text is set first, so the base's update runs with the text already chosen.
      return base.Update(context, presentation, nextUpdate);
    }
  }
}
