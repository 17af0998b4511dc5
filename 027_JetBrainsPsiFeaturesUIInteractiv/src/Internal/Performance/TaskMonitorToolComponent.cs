/*
 * Connects the task monitor tool window to its WPF view when the shell component is constructed.
 * Nothing else runs later: the registration stays in effect for the component's lifetime.
 */
using JetBrains.Application;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Internal.Performance;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.Performance
{
  [ShellComponent]
  public class TaskMonitorToolComponent
  {
    public TaskMonitorToolComponent(Lifetime lifetime,
                                    TaskMonitorWindowDescriptor descriptor,
                                    TaskMonitorViewModel viewModel,
                                    ITheming themingAggregator,
                                    ToolWindowManager toolWindowManager)
    {
      // The tool window class is looked up by its descriptor.
      var detailsClass = toolWindowManager.Classes[descriptor];
      // Each time empty content is needed, a new themed view is built. Every such view binds to
      // the one shared view model instance.
      detailsClass.RegisterEmptyContent(lifetime, contentLifetime => (EitherControl) new TaskMonitorView(themingAggregator) {DataContext = viewModel});
    }
  }
}
