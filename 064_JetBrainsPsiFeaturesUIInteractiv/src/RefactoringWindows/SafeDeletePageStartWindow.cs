/*
 * Code view for the safe-delete start page that shows nothing. Each render returns a new empty
 * StackPanel and uses neither the lifetime nor the view model.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Code)]
  public class SafeDeletePageStartWindow : ViewControl<SafeDeletePageStartViewModel>
  {
        protected override UIElement OnRenderView(Lifetime lifetime, SafeDeletePageStartViewModel automation) => new StackPanel();
  }
}
