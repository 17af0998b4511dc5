// Stand-in for the platform's light descriptor of an action.

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public class ActionDefDescriptorLite
  {
    public ActionDefDescriptorLite(IActionDefWithIdDescriptor definition)
    {
      Definition = definition;
    }

    /// <summary>The definition the descriptor was made from.</summary>
    public IActionDefWithIdDescriptor Definition { get; }
  }
}
