/*
 * Code-behind for the view marked for BeRefactoringsPage; besides building its markup it applies a
 * theming workaround and moves keyboard focus into the page once loaded.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.Controls.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;
using System.Windows;
using System.Windows.Input;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View]
  public partial class RefactoringPageViewControl : IView<BeRefactoringsPage>
  {
    public RefactoringPageViewControl()
    {
      InitializeComponent();

      var threading = Shell.Instance.GetComponent<IThreading>();
      // EternalLifetime means the workaround stays attached for as long as the process runs, not
      // just while this control is alive.
      ForceSystemThemeHack.Apply(EternalLifetime.Instance, threading, this);

      // Waiting for Loaded ensures the child elements exist, so focus goes to the first focusable
      // one and the user can type straight away.
      Loaded += (sender, e) => { MoveFocus(new TraversalRequest(FocusNavigationDirection.First)); };
    }
  }
}
