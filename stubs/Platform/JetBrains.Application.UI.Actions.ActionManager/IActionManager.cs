// Stand-in for the IDE's action manager (a host, not rebuilt): nothing of it is called here.
namespace JetBrains.Application.UI.Actions.ActionManager
{
  public interface IActionManager
  {
  }
}
