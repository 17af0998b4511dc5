// Stand-in for the IDE's action manager (a host, not rebuilt): only the data contexts that its actions are run in.
namespace JetBrains.Application.UI.Actions.ActionManager
{
  public interface IActionManager
  {
    JetBrains.Application.DataContext.DataContexts DataContexts { get; }
  }
}
