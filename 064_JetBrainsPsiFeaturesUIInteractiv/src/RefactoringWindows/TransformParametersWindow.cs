/*
 * Partial class registered as the presentation view for RdTransformParametersPresentation; its
 * constructor only calls InitializeComponent, and this part declares no base type or other
 * members.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Help;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary> View presentations of TransformParametersWindow automation view. </summary>
  [View(ViewKind.Presentation)]
  public partial class TransformParametersWindow : IView<RdTransformParametersPresentation>
  {
    public TransformParametersWindow()
    {
      InitializeComponent();
    }
  }
}
