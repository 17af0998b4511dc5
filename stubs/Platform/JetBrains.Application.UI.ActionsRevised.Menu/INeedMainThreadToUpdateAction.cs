// Stand-in for the platform's mark of an action whose update runs on the main thread.
namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  public interface INeedMainThreadToUpdateAction
  {
  }
}
