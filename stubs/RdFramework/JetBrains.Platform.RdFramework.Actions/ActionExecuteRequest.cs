// Stand-in for the platform's protocol request to execute an action.

namespace JetBrains.Platform.RdFramework.Actions
{
  public class ActionExecuteRequest
  {
  }
}
