/*
 * Shows a modal dialog where the user picks a new severity for a web linter highlighting. If the
 * user confirms a different value, the severity goes to the linter manager to reconfigure that
 * rule. The work runs under a read lock, either immediately or queued, and is tied to the text
 * control's lifetime.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Inspection.WebLinters
{
  using JetBrains.Application.Parts;
  using JetBrains.Application.UI.Components;
  using JetBrains.Lifetimes;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Features.Web.Linters.Highlightings;
  using JetBrains.MelbeTra.Features.Web.Linters.Intentions.Options;
  using JetBrains.MelbeTra.Features.Web.Linters.LinterManagement;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.TextControl;
  using JetBrains.UI.StdApplicationUI;
  using JetBrains.Application.Threading;
  using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options;

  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class WpfLinterSeverityChangeWindowProvider : ILinterSeverityChangeWindowProvider
  {
    public void ShowSeverityWindow(IPsiSourceFile sourceFile, IUIApplicationSimple uiApplication, ISolution solution, 
      ITextControl textControl, ILinterManager linterManager, LinterHighlightingBase highlighting)
    {
      solution.GetComponent<IShellLocks>().ExecuteOrQueueReadLock(textControl.Lifetime, "QueueTheAction", () =>
      {
        // A nested lifetime bounded by solution close, which the finally block terminates once the
        // dialog returns, so the dialog's lifetime covers only this one call.
        var lifetime = Lifetime.Define(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime);
        try
        {
          var dialog = new ChangeInspectionSeverityDialog(lifetime.Lifetime)
          {
            Severity = highlighting.Severity,
            SeverityOptionsTitle = highlighting.BulbActionTitle + ":",
            CanBeHint = false,
            CanBeSuggestion = false
          };

          var result = uiApplication.MainWindow.ShowDialogOverActiveWindow(dialog);
          // The dialog result is a nullable bool; only an explicit true together with a changed
          // severity reconfigures the rule, so cancelling or keeping the same choice writes
          // nothing.
          if(result == true && highlighting.Severity != dialog.Severity)
          {
            linterManager.ConfigureRule(sourceFile, highlighting.Problem, dialog.Severity);
          }
        }
        finally
        {
          lifetime.Terminate();
        }
      });
    }
  }
}
