/*
 * Adapts an ErrorsViewControl and a fixed issue set to IErrorsTreeContext. ShowIgnoredIssues and
 * IssueGroup are read from the control on every access, so they always follow its current state.
 * Both capability flags are constant true.
 */
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common
{
  internal class ErrorsTreeContext : IErrorsTreeContext
  {
    private readonly ErrorsViewControl myControl;

    public ErrorsTreeContext(ErrorsViewControl control, IIssueSet issueSet)
    {
      myControl = control;
      IssueSet = issueSet;
    }

    public IIssueSet IssueSet { get; }

    public bool ShowIgnoredIssues { get { return myControl.ShowIgnoredIssues; } }

    public IIssueGroup IssueGroup { get { return myControl.TreeStructure.IssueGroup; } }

    public bool CanSetStyleForEnvoy
    {
      get { return true; }
    }

    public bool CanSetIssueCount
    {
      get { return true; }
    }
  }
}
