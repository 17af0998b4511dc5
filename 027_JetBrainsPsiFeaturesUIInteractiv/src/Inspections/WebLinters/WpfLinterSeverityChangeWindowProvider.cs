/*
 * Shows a modal dialog for changing the severity of a web linter highlighting. If the user
 * confirms a different value, it writes that severity for the linter problem through the linter
 * manager. The work is handed to the shell locks under a read lock, tied to the text control's
 * lifetime. The dialog lives in a nested lifetime that is terminated once the dialog closes,
 * whatever the outcome.
 */
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options;
using JetBrains.MelbeTra.Features.Web.Linters.Highlightings;
using JetBrains.MelbeTra.Features.Web.Linters.Intentions.Options;
using JetBrains.MelbeTra.Features.Web.Linters.LinterManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Inspections.WebLinters
{
  [SolutionComponent]
  public class WpfLinterSeverityChangeWindowProvider : ILinterSeverityChangeWindowProvider
  {
    public void ShowSeverityWindow(IPsiSourceFile sourceFile, 
                                   IUIApplicationSimple uiApplication, 
                                   ISolution solution, 
                                   ITextControl textControl, 
                                   ILinterManager linterManager, 
                                   LinterHighlightingBase highlighting)
    {
      solution.GetComponent<IShellLocks>().ExecuteOrQueueReadLock(textControl.Lifetime, "QueueTheAction", () =>
      {
        // The nested lifetime sits under the solution's lifetime and is owned by the dialog; the
        // finally block terminates it on every path, including the early return and exceptions.
        var lifetime = DataFlow.Lifetimes.Define(solution.GetLifetime());
        try
        {
          var dialog = new ChangeInspectionSeverityDialog(lifetime.Lifetime)
          {
            Severity = highlighting.Severity,
            SeverityOptionsTitle = string.Format("{0}:", highlighting.BulbActionTitle),
            CanBeHint = false,
            CanBeSuggestion = false
          };

          var showDialog = uiApplication.MainWindow.ShowDialogOverActiveWindow(dialog);
          // Anything but true (cancel or close) skips the write, and so does an unchanged
          // severity, so ConfigureRule runs only on OK with a new value.
          if (!(showDialog == true) || highlighting.Severity == dialog.Severity)
            return;

          linterManager.ConfigureRule(sourceFile, highlighting.Problem, dialog.Severity);
        }
        finally
        {
          lifetime.Terminate();
        }
      });
    }
  }
}
