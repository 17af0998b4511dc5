// Stand-in for the IDE's registry of the views of the UI automation's models (the IDE's UI, not rebuilt).
namespace JetBrains.Application.UI.Automation
{
  public interface IAutomationViewsRegistry
  {
  }
}
