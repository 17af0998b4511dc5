// Stand-in for the IDE's registry of the views of the UI automation's models, a shell component (the IDE's UI, not
// rebuilt: the views are found by the IDE).
namespace JetBrains.Application.UI.Automation
{
  [JetBrains.Application.ShellComponent]
  public class AutomationViewsRegistry : IAutomationViewsRegistry
  {
  }
}
