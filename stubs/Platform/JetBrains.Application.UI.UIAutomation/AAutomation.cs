// Stand-in for the platform's base class of view models that the IDE's views show.
namespace JetBrains.Application.UI.UIAutomation
{
  public abstract class AAutomation : IAutomation
  {
  }
}
