// Stand-in for the platform's protocol description of an action as it was evaluated: its id, whether it is available
// and its text.

namespace JetBrains.Platform.RdFramework.Actions
{
  public class EvaluatedActionDescriptor
  {
    public EvaluatedActionDescriptor()
    {
    }

    public EvaluatedActionDescriptor(string actionId, bool available, string text)
    {
      ActionId = actionId;
      Available = available;
      Text = text;
    }

    public string ActionId { get; private set; }

    public bool Available { get; private set; }

    public string Text { get; private set; }
  }
}
