/*
 * Supplies the WPF view for a solution request view model: a SolutionRequestAdaptedView bound to
 * the model through its DataContext, with a context menu attached for the render lifetime.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View {
  
  [View]
  public class SolutionRequestAdaptedCustomView : ViewControl<SolutionRequestAdaptedViewModel> {
    protected override UIElement OnRenderView(Lifetime lifetime, SolutionRequestAdaptedViewModel automation) {
      var solutionRequestAdaptedView = new SolutionRequestAdaptedView {DataContext = automation};
      ProjectElementViewUtil.AddContextMenu(this, lifetime, automation, solutionRequestAdaptedView);
      return solutionRequestAdaptedView;
    }
  }
}
