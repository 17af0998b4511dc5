// Stand-in for the platform's descriptor of an action with its id.

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionDefWithIdDescriptor
  {
  }
}
