/*
 * Solution component that shows format detection results in the same configure-formatting dialog
 * that the context actions use. It queues the work under a read lock tied to the solution
 * component lifetime. In that work it builds a global format context over the given languages and
 * opens the dialog with an AutoDetectFormatViewModel. The view model is filled with the detected
 * values already supplied, instead of running detection.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Help;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Altering.CodeCleanup;
using JetBrains.MelbeTra.Intentions.Formatting;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
  [SolutionComponent]
  internal class DetectResultViewer : IShowDetectionResults
  {
    private readonly IWindowBranding myBranding;
    private readonly HelpSystem myHelpSystem;
    private readonly ISolution mySolution;
    /// <summary>
    /// Lifetime of the component. Queued work is bound to it, so it no longer runs once the
    /// component lifetime has ended.
    /// </summary>
    private readonly Lifetime myLifetime;

    public DetectResultViewer(IWindowBranding branding, HelpSystem helpSystem,
      ISolution solution, Lifetime lifetime)
    {
      myBranding = branding;
      myHelpSystem = helpSystem;
      mySolution = solution;
      myLifetime = lifetime;
    }
    
    public void ShowDetectionResults(FormatterSettingValues values,
      IEnumerable<PsiLanguageType> languages)
    {
      mySolution.GetComponent<IShellLocks>().QueueReadLock(myLifetime, nameof(DetectResultViewer), () =>
      {
        // Each call gets its own lifetime, which ends after the modal dialog closes and
        // ShowConfigureFormattingAction returns.
        Lifetime.Using(lifetime =>
        {
          var context = new GlobalConfigureFormatContext(languages, lifetime, mySolution);

          ConfigureFormattingActionBase<AutoDetectFormatViewModel>
            .ShowConfigureFormattingAction(myHelpSystem, myBranding, mySolution, context, lifetime, x =>
            {
              // Fills the model with values detected earlier. As in the action flow, the dialog is
              // skipped when the model reports that it did not initialize correctly.
              x.FillWithResults(values);
            });
        });
      });
    }
  }
}
