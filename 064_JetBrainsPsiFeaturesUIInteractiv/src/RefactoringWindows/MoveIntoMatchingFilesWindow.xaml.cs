/*
 * Pane view typed to MoveIntoMatchingFilesModel through IView; MoveIntoMatchingFIlesWindow only
 * loads its XAML layout when constructed.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;
using System.Windows.Controls;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View(ViewKind.Pane)]
  public partial class MoveIntoMatchingFIlesWindow : UserControl, IView<MoveIntoMatchingFilesModel>
  {
    public MoveIntoMatchingFIlesWindow()
    {
      InitializeComponent();
    }
  }
}
