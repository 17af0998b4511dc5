/*
 * Pane view typed to RdInlineParameterPresentation through IView, with its whole layout and
 * bindings defined in the paired XAML file.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
using System.Windows.Controls;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Pane)]
  public partial class InlineParameterWindow : UserControl, IView<RdInlineParameterPresentation>
  {
    public InlineParameterWindow()
    {
      // Loads the XAML content into this control on construction.
      this.InitializeComponent();
    }
  }
}
