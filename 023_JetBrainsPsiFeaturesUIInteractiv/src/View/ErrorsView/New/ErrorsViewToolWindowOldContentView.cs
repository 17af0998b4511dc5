/*
 * Embedded view for the old tool-window content that renders its tree component through a guarded
 * render call. It uses the threading service the renderer resolves alongside the automation.
 */
using System.Windows;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;

[View(ViewKind.Embedded)]
internal sealed class ErrorsViewToolWindowOldContentView : ViewControl<ErrorsViewToolWindowOldContent>
{
  public ErrorsViewToolWindowOldContentView() : base(ViewControl<ErrorsViewToolWindowOldContent>.Renderer.From<IThreading>(
    (Lifetime lifetime, ErrorsViewToolWindowOldContent automation, IThreading threading) =>
    {
      // The tree view is created with the lifetime the guarded call hands in.
      return JetBrains.UI.Wpf.View.RenderGuarded(lifetime, null, threading,
        (Lifetime a) => automation.SweaTreeComponent.CreateView(a));
    }))
  {
  }
}
