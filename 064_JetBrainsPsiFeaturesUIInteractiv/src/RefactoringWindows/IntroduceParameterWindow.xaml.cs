/*
 * Pane view for introducing a parameter, typed to RdIntroduceParameterViewModel through IView,
 * with layout and bindings coming from its XAML.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
using System.Windows;
using System.Windows.Controls;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Pane)]
  public partial class IntroduceParameterWindow : UserControl, IView<RdIntroduceParameterViewModel>
  {
    public IntroduceParameterWindow()
    {
      // Must run first so elements named in the XAML exist.
      InitializeComponent();
    }
  }
}
