// Stand-in for the platform's base of view models written as records.
namespace JetBrains.Application.UI.UIAutomation
{
  public abstract record AAutomationRecord : IAutomation;
}
