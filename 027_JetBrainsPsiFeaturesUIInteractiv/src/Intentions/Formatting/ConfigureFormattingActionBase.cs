/*
 * Opens the formatting settings dialog, either as a bulb action on the current selection or
 * through a static entry point that other callers reuse. Execute queues its work under a read
 * lock. In that work it creates a short lifetime, starts in-place format highlighting for the
 * selection, and builds a formatter bound to the document range. The static method builds the view
 * model and runs the subclass initialization step. It then wires the dialog commands, shows the
 * dialog modally and commits only on a positive result.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Help;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting.View;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Intentions.Formatting;
using JetBrains.TextControl;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
  internal class ConfigureFormattingActionBase<TViewModel> : IBulbAction where TViewModel: ConfigureFormatViewModel
  {
    /// <summary>
    /// Supplies the selection range and the source file that Execute formats.
    /// </summary>
    [NotNull] private readonly LanguageIndependentContextActionDataProvider myDataProvider;
    private readonly IWindowBranding myBranding;
    private readonly HelpSystem myHelpSystem;

    public virtual string Text
    {
      get { return "Configure...";}
    }

    public ConfigureFormattingActionBase([NotNull] LanguageIndependentContextActionDataProvider dataProvider,
      IWindowBranding branding, HelpSystem helpSystem)
    {
      myDataProvider = dataProvider;
      myBranding = branding;
      myHelpSystem = helpSystem;
    }

    protected virtual void Initialize(TViewModel model)
    {
    }

    /// <summary>
    /// The work runs later, under a read lock that is queued against the text control lifetime, not
    /// straight away.
    /// </summary>
    public void Execute(ISolution solution, ITextControl textControl)
    {
      solution.GetComponent<IShellLocks>().QueueReadLock(textControl.Lifetime, "ShowConfigureFormatDialog", () =>
      {
        // The lifetime ends when this lambda returns. Because the dialog is modal, the
        // highlighting, the formatter and the command subscriptions stay alive until the dialog
        // closes and are released after that.
        Lifetime.Using(lifetime =>
        {
          var range = myDataProvider.DocumentSelection;

          InplaceFormatHighlightingManager.Instance.InitHighlighting(new InplaceFormatHighlightingRequest(lifetime, range));
          // The highlighting is started from the range read before the collapse, so it keeps the
          // original selection while the caret selection is cleared.
          textControl.Selection.Collapse(SelectionEnd.SameAsCaret);

          var formatter = new DocumentRangeBoundCodeFormatter(lifetime, solution, range,
            myDataProvider.SourceFile, textControl);

          ShowConfigureFormattingAction(myHelpSystem, myBranding, solution, formatter, lifetime, Initialize);
        });
      });
    }

    public static void ShowConfigureFormattingAction(HelpSystem helpSystem, IWindowBranding windowBranding,
      ISolution solution, IConfigureFormatContext context, Lifetime lifetime, Action<TViewModel> initialize
    )
    {
      var viewModel = ConfigureFormattingUtils.ConstructViewModel<TViewModel>(solution, context);
      initialize(viewModel);

      // If initialization failed, the method returns before any window is built, so nothing is
      // shown or committed.
      if (!viewModel.InitializedOk)
        return;

      var window = new ConfigureFormatDialog(viewModel, windowBranding, helpSystem);

      // Cancel closes the dialog with a false result, so Commit is not called.
      viewModel.CancelCommand.Advise(lifetime, _ =>
      {
        window.DialogResult = false;
        window.Close();
      });

      viewModel.SaveCommand.Advise(lifetime, _ =>
      {
        window.DialogResult = true;
        window.Close();
      });

      // Saving to comments closes the dialog with a true result, just like Save, so it goes
      // through the same Commit below.
      viewModel.SaveToCommentsCommand.Advise(lifetime, _ =>
      {
        window.DialogResult = true;
        window.Close();
      });

      var result = solution.TryGetComponent<IMainWindow>().ShowDialogOverActiveWindow(window);
      // A null dialog result counts as false, so changes are committed only on an explicit true.
      if (result ?? false)
      {
        var error = viewModel.Commit();
        // A non-null string from Commit is an error and is shown in an info box. Null means the
        // commit succeeded.
        if (error != null)
          MessageBox.ShowInfo(error, "");
      }
    }
  }
}
