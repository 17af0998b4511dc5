// Stand-in for the platform's handlers of the actions: an action's handlers, those added to it (the last added first)
// before its own, evaluated in a data context or bound to its definition.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public interface IActionHandlers
  {
    EvaluatedAction Evaluate(IActionDefWithId action, IDataContext context);

    ActionExecutor BindActionDef(IActionDefWithId action);

    void AddHandler(IActionDefWithId action, IAction handler);

    void RemoveHandler(IActionDefWithId action, IAction handler);
  }
}
