// Stand-in for the platform's call of the next handler's execution of an action.
namespace JetBrains.Application.UI.Actions
{
  public delegate void DelegateExecute();
}
