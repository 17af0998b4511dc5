/*
 * Code-behind for the view marked for RdAdjustNamespacesViewModel; construction only builds the
 * component tree defined in its markup.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View]
  public partial class AdjustNamespacesWindow : IView<RdAdjustNamespacesViewModel>
  {
    public AdjustNamespacesWindow()
    {
      InitializeComponent();
    }
  }
}
