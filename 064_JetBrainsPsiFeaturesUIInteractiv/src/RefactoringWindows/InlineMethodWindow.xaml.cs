/*
 * Pane view typed to InlineMethodPageModel through IView, whose code-behind only loads the layout
 * defined in its paired XAML.
 */
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Pane)]
  public partial class InlineMethodWindow : UserControl, IView<InlineMethodPageModel>
  {
    public InlineMethodWindow()
    {
      InitializeComponent();
    }
  }
}
