// Stand-in for the platform's descriptor of an action.

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public class ActionDefDescriptor
  {
    public ActionDefDescriptor(IActionDefWithIdDescriptor definition)
    {
      Definition = definition;
    }

    /// <summary>The definition the descriptor was made from.</summary>
    public IActionDefWithIdDescriptor Definition { get; }
  }
}
