/*
 * Holds a test's exception text and a command that opens a stack trace session for it, with the
 * session tied to the given lifetime.
 */
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.StackTraces;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels
{
  public class TestExceptionViewModel : AAutomation
  {
    public TestExceptionViewModel([NotNull] Lifetime lifetime, [NotNull] string exceptionText, StackTraceSessionFactory stackTraceSessionFactory, IShellLocks shellLocks)
    {
      // A leading line break is put before the given text, and the stack trace session receives
      // this changed text.
      ExceptionText = "\n" + exceptionText;
      // The command's argument is the parent element; creation is queued under a read lock with
      // the lifetime, so it happens later rather than inside the call.
      CreateStackTraceSessionCommand = new DelegateCommand<UIElement>(
        parent =>
        shellLocks.QueueReadLock(lifetime, "TestExceptionViewModel.CreateStackTraceSession",
          () => stackTraceSessionFactory.CreateStackTraceSessionWithoutNormalization(parent, lifetime, ExceptionText, PropertyBinding.True, null)));
    }

    [NotNull]
    public string ExceptionText { get; private set; }

    public ICommand<UIElement> CreateStackTraceSessionCommand { get; private set; }
  }
}
