/*
 * Shows the modal dialog that creates or edits a step filter, and turns the result into a new
 * CppStepIntoFilter. The view model and view are built inside the shell's reentrancy guard under a
 * read lock, the pattern is loaded into the regular expression editor session, and the window
 * opens over the active window. After OK, the name and the text of the pattern document are read
 * back, again under a read lock. The original enabled flag is kept; a cancelled dialog yields
 * null. Every object involved shares a lifetime that ends when ShowDialog returns.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.StdApplicationUI;
using JetBrains.UI.Theming.Helpers;
using JetBrains.Util;
using Window = System.Windows.Window;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  [ShellComponent]
  class CppStepIntoFilterDialogComponentInteractive : CppStepIntoFilterDialogComponent
  {
    [JetBrains.Annotations.NotNull] private readonly HelpSystem myHelpSystem;
    [JetBrains.Annotations.NotNull] private readonly IShellLocks myLocks;
    [JetBrains.Annotations.NotNull] private readonly IUIApplicationSimple myUIApplication;

    public CppStepIntoFilterDialogComponentInteractive(
      [JetBrains.Annotations.NotNull] IUIApplicationSimple uiApplication,
      [JetBrains.Annotations.NotNull] HelpSystem helpSystem,
      [JetBrains.Annotations.NotNull] IShellLocks locks)
    {
      myUIApplication = uiApplication;
      myHelpSystem = helpSystem;
      myLocks = locks;
    }

    [CanBeNull]
    public override CppStepIntoFilter ShowDialog([JetBrains.Annotations.NotNull] CppStepIntoFilter filter,
      bool isNewFilter) =>
      Lifetime.Using(lifetime =>
      {
        // Assigned inside the guarded callback. If that callback does not run, it stays null.
        CppStepIntoFilterDialogViewModel viewModel = null;
        const int messageNumber = 0;
        var dialog = myLocks.ReentrancyGuard.Execute("Create window", messageNumber, _ =>
        {
          using var cookie = ReadLockCookie.Create();
          viewModel = GetViewModelFromFilter(lifetime, filter, isNewFilter);
          return new CppStepIntoFilterDialogView(viewModel, myUIApplication, myHelpSystem);
        });
        // Returning the original filter here, rather than null, keeps this case apart from a
        // cancelled dialog.
        if (viewModel == null || dialog == null)
          return filter;

        SystemDefaultThemeHelper.Apply(dialog);

        // ShowDialog yields a nullable bool, and both false and null map to a null result.
        var dialogResult = myUIApplication.MainWindow.ShowDialogOverActiveWindow(dialog);
        // The enabled flag comes from the original filter, because the dialog has no control for
        // it.
        return dialogResult == true ? GetFilterFromViewModel(filter.IsEnabled, viewModel) : null;
      });

    [JetBrains.Annotations.NotNull]
    private CppStepIntoFilterDialogViewModel GetViewModelFromFilter(
      [JetBrains.Annotations.NotNull] Lifetime lifetime,
      [JetBrains.Annotations.NotNull] CppStepIntoFilter filter,
      bool isNewFilter)
    {
      // should be under read lock because RegExpEditorSession subscribes to psi changed
      var viewModel = new CppStepIntoFilterDialogViewModel(lifetime, myLocks)
      {
        Name = {Value = filter.Name}, IsNewFilter = {Value = isNewFilter}
      };
      // An empty pattern needs no loading, so the dialog is ready at once. Otherwise readiness is
      // set by the callback that runs after the pattern text is placed, which waits for a
      // solution.
      if (string.IsNullOrEmpty(filter.Pattern))
        viewModel.IsReady.Value = true;
      else
        viewModel.RegExpEditorSession.SetPatternTextWhenSolutionAvailable(viewModel.Lifetime, filter.Pattern,
          () => viewModel.IsReady.Value = true);
      return viewModel;
    }

    [JetBrains.Annotations.NotNull]
    private CppStepIntoFilter GetFilterFromViewModel(
      bool isEnabled, 
      [JetBrains.Annotations.NotNull] CppStepIntoFilterDialogViewModel viewModel)
    {
      var name = viewModel.Name.Value;
      const int getPatternTextMessageNumber = 0;
      // Assertion.NotNull turns a guard that yields null into an assertion failure, instead of a
      // filter with a null pattern.
      var pattern = Assertion.NotNull(myLocks.ReentrancyGuard.Execute("Get pattern text", getPatternTextMessageNumber, _ =>
      {
        using var cookie = ReadLockCookie.Create();
        return viewModel.RegExpEditorSession.PatternDocument.GetText();
      }));
      return new CppStepIntoFilter(isEnabled, name, pattern);
    }
  }
}
