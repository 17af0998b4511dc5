// Stand-in for the platform's descriptor of a group of actions.

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionGroupDefDescriptor
  {
  }
}
