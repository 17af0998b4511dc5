// Stand-in for the IDE's view model of a piece of UI (a host, not rebuilt).
namespace JetBrains.Application.UI.UIAutomation
{
  public interface IAutomation
  {
  }
}
