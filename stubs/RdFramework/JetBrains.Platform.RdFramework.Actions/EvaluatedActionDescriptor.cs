// Stand-in for the platform's protocol description of an action as it was evaluated.

namespace JetBrains.Platform.RdFramework.Actions
{
  public class EvaluatedActionDescriptor
  {
  }
}
