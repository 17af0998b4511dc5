/*
 * Code-behind for the step-filter dialog window. The constructor binds to the view model, sets the
 * caption and window buttons, and hosts an in-place text editor over the view model's pattern
 * document. Once the view model reports ready, it enables the window and puts focus in the name
 * box with the caret at the end. OK is enabled only while the name has no binding error, the
 * editor session reports a valid pattern, and the semantic check found no error. Clicking OK first
 * forces the name binding and the semantic check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  public partial class CppStepIntoFilterDialogView
  {
    /// <summary>
    /// Works only because the constructor sets DataContext to the view model; the cast throws if
    /// DataContext holds another type.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private CppStepIntoFilterDialogViewModel ViewModel
      => (CppStepIntoFilterDialogViewModel) DataContext;

    public CppStepIntoFilterDialogView(
      [JetBrains.Annotations.NotNull] CppStepIntoFilterDialogViewModel viewModel,
      [JetBrains.Annotations.NotNull] IUIApplicationSimple uiApplication,
      [JetBrains.Annotations.NotNull] HelpSystem helpSystem)
    {
      InitializeComponent();

      DataContext = viewModel;
      // The caption depends on whether the dialog creates a filter or edits one.
      uiApplication.WindowBranding.SetIconAndCaption(this,
        viewModel.IsNewFilter.Value ? "Create step filter" : "Edit step filter");
      this.SetCanMinimize(false);
      this.SetCanMaximize(false);
      this.SetHasHelpButton(true);
      this.AddHelpRequestedHandler((_, _) =>
        helpSystem.ShowHelp("Reference_Options_Tools_Debugger_CPP", default(HelpSystem.HelpKind), ""));

      // The editor control and the readiness subscription are both bound to the view model's
      // lifetime, which ends when ShowDialog returns.
      var lifetime = viewModel.Lifetime;

      var document = viewModel.RegExpEditorSession.PatternDocument;
      PatternContentControl.Content = CreateTextControlForDocument(lifetime, document);

      // Runs once, when IsReady first becomes true. Until then the pattern may still be loading.
      viewModel.IsReady.WhenTrueOnce(lifetime,
        () =>
        {
          // The focus code is run or queued through the UI threading service, bounded by the same
          // lifetime.
          uiApplication.Threading.ExecuteOrQueueEx(lifetime, "FocusName",
            () =>
            {
              IsEnabled = true;
              // Puts the caret after the existing name, then sets logical focus, keyboard focus
              // and the window's focused element all to the name box.
              TxtName.CaretIndex = TxtName.Text.Length;
              TxtName.ScrollToEnd();
              MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
              TxtName.Focus();
              Keyboard.Focus(TxtName);
              FocusManager.SetFocusedElement(this, TxtName);
            });
        });
    }

    [JetBrains.Annotations.NotNull]
    private static Decorator CreateTextControlForDocument(
      [JetBrains.Annotations.NotNull] Lifetime lifetime,
      [JetBrains.Annotations.NotNull] IDocument document)
    {
      // default behaviour - attach editor directly to window so window changes title bar on editor focus
      // because Window is the top visual control. We need to attach editor to our control, which is inside our
      // window. So we need to create WindowFrame for our control.
      var control = new Decorator();
      var windowFrame = WindowFrameInteractiveEx.CreateAvalonFrame(
        Shell.Instance.GetComponent<IShellLocks>(), control);

      // Turns off line numbers, scroll bars, zoom, the health indicator and current-line
      // highlight, and wraps long lines, so the editor fits as a compact field inside the dialog.
      var createParams = new CreateInPlaceTextControlParams(lifetime, document, windowFrame)
      {
        HostedIn = TextControlHostedIn.CommentsRendering,
        HighlightCurrentLine = false,
        ShowLineNumbers = false,
        WrapLongLines = true,
        ZoomControl = false,
        ShowFileHealthIndicator = false,
        VerticalScrollBar = false,
        HorizontalScrollBar = false
      };
      // The returned control is not kept. It is attached through windowFrame, whose content is the
      // Decorator returned below.
      Shell.Instance.GetComponent<ITextControlManager>().CreateTextControl<ITextControl>(createParams);
      return control;
    }
    
    private void OkButton_CanClick(object sender, CanExecuteRoutedEventArgs e)
    {
      // Also sets the button's own IsEnabled, so its look follows the command state.
      e.CanExecute = IsValid();
      if (sender is Button button)
        button.IsEnabled = e.CanExecute;
    }

    private void OkButton_OnClick(object sender, ExecutedRoutedEventArgs e)
    {
      // Closes with a true DialogResult only after the forced validation passes; otherwise the
      // window stays open.
      if (!IsForceValid()) return;
      DialogResult = true;
      Close();
    }

    private bool IsForceValid()
    {
      // Pushes the current name text to its binding so the binding's validation runs now, and
      // recomputes the semantic pattern error before the final check.
      TxtName.GetBindingExpression(TextBox.TextProperty).NotNull().UpdateSource();
      ViewModel.ValidatePattern();
      return IsValid();
    }

    /// <summary>
    /// Three independent checks: the name box's binding validation, the editor session's syntax
    /// result, and the semantic error, which must be null.
    /// </summary>
    private bool IsValid() =>
      !Validation.GetHasError(TxtName) &&
      ViewModel.PatternSyntaxValidationResult.Value == true &&
      ViewModel.PatternSemanticValidationError.Value == null;
  }
}
