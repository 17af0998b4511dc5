/*
 * A WPF control, registered as the picture view of a refactoring page, that applies the system
 * default theme and moves keyboard focus to its first focusable element once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.Theming.Helpers;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  [ViewAttribute(ViewKind.PictureView)]
  public partial class RefactoringPageViewControl : UserControl, IView<BeRefactoringsPage>
  {
    public RefactoringPageViewControl()
    {
      InitializeComponent();

      SystemDefaultThemeHelper.Apply(this);

      // Focus is moved on Loaded because the visual tree must exist first, and Logger.Catch logs
      // any failure from the move instead of throwing it from the event handler.
      Loaded += (sender, e) => Logger.Catch(() => MoveFocus(new TraversalRequest(FocusNavigationDirection.First)));
    }
  }

}
