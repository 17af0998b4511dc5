// Stand-in for the platform's definitions of the actions loaded, found by their handler's type or by their id.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionDefs
  {
    /// <summary>Throws when no action has the type.</summary>
    IActionDefWithId GetActionDef<TAction>() where TAction : IAction;

    /// <summary>Throws when no action has the type.</summary>
    IActionDefWithId GetActionDef(System.Type actionType);

    /// <summary>Null when no action has the type.</summary>
    IActionDefWithId TryGetActionDef<TAction>() where TAction : IAction;

    /// <summary>Throws when no action has the id.</summary>
    IActionDefWithId GetActionDefById(string actionId);
  }
}
