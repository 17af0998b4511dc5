using System.Windows.Controls;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Internal.Performance;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.Performance;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class TaskMonitorToolComponentTests
  {
    /// <summary>
    /// Once the shell makes the task monitor's component, the task monitor's tool window, shown, holds the monitor's
    /// view over the shell's view model; the component's end leaves the window without it.
    /// </summary>
    [Test]
    public void TheTaskMonitorWindowShowsTheMonitorsView()
    {
      var lifetime = new LifetimeDefinition();
      var descriptor = new TaskMonitorWindowDescriptor();
      var viewModel = new TaskMonitorViewModel();
      var toolWindows = new ToolWindowManager();
      var component = Lifetime.Define(lifetime.Lifetime);
      new ComponentContainer(component.Lifetime, "Shell").Register(descriptor).Register(viewModel).Register(new LightTheming())
        .Register(toolWindows).Create(typeof(TaskMonitorToolComponent));

      var window = toolWindows.Classes[descriptor].Show(true);
      var view = (TaskMonitorView) ((EitherControl) window.Content).Control;
      Assert.That(view.DataContext, Is.SameAs(viewModel));
      Assert.That(view.Content, Is.InstanceOf<ContentPresenter>());

      toolWindows.Classes[descriptor].Close();
      component.Terminate();
      Assert.That(toolWindows.Classes[descriptor].Show().Content, Is.Null);
      lifetime.Terminate();
    }
  }
}
