// Stand-in for the IDE's action manager (a host, not rebuilt): the data contexts that its actions are run in, and the actions' definitions.
namespace JetBrains.Application.UI.Actions.ActionManager
{
  public interface IActionManager
  {
    JetBrains.Application.DataContext.DataContexts DataContexts { get; }

    /// <summary>The definitions of the actions loaded.</summary>
    JetBrains.Application.UI.ActionsRevised.Loader.IActionDefs Defs { get; }
  }
}
