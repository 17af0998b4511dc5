/*
 * Pane view that shows a BuildResultsBrowserContent record by asking the record's browser to
 * create the tool window pane for the record's tool window instance, inside a guarded area
 * rendered with the threading service.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;
using JetBrains.UI.Wpf;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

[View(ViewKind.Pane)]
public sealed class BuildResultsBrowserContentView : ViewControl<BuildResultsBrowserContent>
{
    // Automation views are constructed with a simple renderer function
    // Return the content for GuardedArea
    public BuildResultsBrowserContentView()
        : base(ViewControl<BuildResultsBrowserContent>.Renderer.From<IThreading>((lifetime, automation, threading) =>
            {
                // The pane factory receives the guarded area's own lifetime l rather than the
                // outer lifetime.
                return View.RenderGuarded(lifetime, null, threading, l => 
                    automation.BuildResultsBrowser.CreateToolWindowPane(l, automation.ToolWindowInstance));
            }))
    {
    }
}
