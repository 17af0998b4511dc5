/*
 * Renders a SolutionBuilderProjectsCollectionLineViewModel as an item view by building a
 * SolutionBuilderProjectsCollectionLineView from the render lifetime and view model, with a
 * one-unit margin around it.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  [View(ViewKind.Item)]
  public class SolutionBuilderProjectsCollectionLineCustomView : ViewControl<SolutionBuilderProjectsCollectionLineViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, SolutionBuilderProjectsCollectionLineViewModel automation)
    {
      var view = new SolutionBuilderProjectsCollectionLineView(lifetime, automation)
                   {
                     Margin = new Thickness(1)
                   };


      return view;
    }
  }
}
