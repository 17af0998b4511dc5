/*
 * Implements the previous-error action for the whole solution by building the solution base with
 * isNext set to false.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl.NextPrevActions;
using Strings = JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions
{
  [Action(typeof(Strings), "PreviousErrorWarningActionText", VsShortcuts = new[] { "Alt+Shift+PageUp" }, IdeaShortcuts = new[] { "Shift+Alt+F12" }, Id = 59)]
  public class GotoPrevErrorInSolutionAction : GotoNextPrevInSolutionActionBase
  {
    public GotoPrevErrorInSolutionAction()
      : base(false)
    {
    }

    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      ISolution solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return false;
      // The label follows EnabledAndReady, while enabling is left to the base Update, which tests
      // Enabled. So the in-solution label appears only when analysis is both enabled and ready,
      // and the plain label is shown otherwise.
      if (solution.GetComponent<SolutionAnalysisConfiguration>().EnabledAndReady.Value)
        presentation.Text = Strings.PreviousErrorWarningInSolution_Text;
      else
        presentation.Text = Strings.PreviousErrorWarningActionText;
      return base.Update(context, presentation, nextUpdate);
    }
  }
}
