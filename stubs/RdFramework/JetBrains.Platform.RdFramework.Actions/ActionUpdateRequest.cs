// Stand-in for the platform's protocol request to update an action.

namespace JetBrains.Platform.RdFramework.Actions
{
  public class ActionUpdateRequest
  {
  }
}
