// Stand-in for the platform's call of the next handler's update of an action.
namespace JetBrains.Application.UI.Actions
{
  public delegate bool DelegateUpdate();
}
