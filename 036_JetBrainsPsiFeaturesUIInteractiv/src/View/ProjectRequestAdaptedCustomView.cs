/*
 * Renders a ProjectRequestAdaptedViewModel as a ProjectRequestAdaptedView bound through
 * DataContext, with the context menu attached to that view and data rules registered on this
 * control.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  [ViewAttribute(ViewKind.Item)]
  public class ProjectRequestAdaptedCustomView : ViewControl<ProjectRequestAdaptedViewModel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, ProjectRequestAdaptedViewModel automation)
    {
      var view = new ProjectRequestAdaptedView {DataContext = automation};
      ProjectElementViewUtil.AddContextMenu(this, lifetime, automation, view);
      return view;
    }
  }
}
