/*
 * Pane view for moving static members, typed to RdMoveStaticViewModel through IView, with its
 * layout and bindings in the paired XAML.
 */
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Pane)]
  public partial class MoveStaticWindow : UserControl, IView<RdMoveStaticViewModel>
  {
    public MoveStaticWindow()
    {
      // Builds the XAML-defined element tree for this control.
      InitializeComponent();
    }
  }
}
