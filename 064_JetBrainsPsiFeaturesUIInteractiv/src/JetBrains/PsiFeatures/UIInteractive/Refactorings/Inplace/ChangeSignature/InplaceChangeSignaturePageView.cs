/*
 * Shows the in-place change signature page as a window: a visualization canvas built with the
 * themed icon manager and initialised from the given apply model.
 */
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Inplace.ChangeSignature
{
  [View(ViewKind.Window)]
  internal class InplaceChangeSignaturePageView : VisualizationCanvas, IView<ApplyChangeSignatureModel>
  {
    public InplaceChangeSignaturePageView(IThemedIconManager themedIconManager, ApplyChangeSignatureModel viewModel)
      : base(themedIconManager)
    {
      this.Init(viewModel);
    }
  }
}
