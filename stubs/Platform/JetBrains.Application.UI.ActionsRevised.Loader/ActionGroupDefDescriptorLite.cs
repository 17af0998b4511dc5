// Stand-in for the platform's light descriptor of a group of actions.

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public class ActionGroupDefDescriptorLite
  {
    public ActionGroupDefDescriptorLite(IActionGroupDefDescriptor definition)
    {
      Definition = definition;
    }

    /// <summary>The definition the descriptor was made from.</summary>
    public IActionGroupDefDescriptor Definition { get; }
  }
}
