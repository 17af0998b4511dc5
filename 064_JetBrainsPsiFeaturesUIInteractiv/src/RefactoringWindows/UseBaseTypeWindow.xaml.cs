/*
 * WPF user control registered as the presentation view for RdUseBaseTypeViewModel; its constructor
 * only calls InitializeComponent.
 */
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Presentation)]
  public partial class UseBaseTypeWindow : UserControl, IView<RdUseBaseTypeViewModel>
  {
    public UseBaseTypeWindow()
    {
      InitializeComponent();
    }
  }
}
