/*
 * Binds the ErrorsViewToolWindowContent automation record to a window-kind view, whose renderer
 * asks the automation's ErrorsView to create the tool window under the supplied lifetime.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
    [View(ViewKind.Window)]
    internal sealed class ErrorsViewToolWindowContentView : ViewControl<ErrorsViewToolWindowContent>
    {
        public ErrorsViewToolWindowContentView()
            : base(Renderer.From((lifetime, automation) => automation.ErrorsView.CreateToolWindow(lifetime)))
        {
        }
    }
}
