// The backend's running of an action in a text control's context, which the alters of the text controls call (no file holds it).
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.TextControl.Actions;
using JetBrains.TextControl.DataContext;
using static JetBrains.Application.UI.ActionSystem.Text.TextControlActions.Schema;

namespace JetBrains.Platform.VisualStudio.Backend.Shell
{
  /// <summary>
  /// Runs an action of the backend in the data context of a text control, as the IDE's editor asks for it.
  /// </summary>
  public static class BackendTextControlServices
  {
    /// <summary>
    /// Runs the action of the id where its handlers take it in the text control's context; else what the text
    /// control's final handler of actions gives for it. False when nothing ran.
    /// </summary>
    public static bool ExecuteTextControlAction(Lifetime lifetime, IActionDefs actionDefs, DataContexts dataContexts,
      IActionHandlers actionHandlers, ITextControl textControl, string actionId)
    {
      using (var definition = lifetime.CreateNested())
      {
        var context = dataContexts.CreateWithDataRules(definition.Lifetime,
          new DataRule<ITextControl>("TextControlOfAction", TextControlDataConstants.TEXT_CONTROL, textControl));
        var action = actionDefs.TryGetActionDefById(actionId);
        if (action != null && actionHandlers.Evaluate(action, context).Execute())
          return true;

        var run = textControl.GetData(TextControlActionsFinalHandler.TextControlActionsFinalHandlerUserDataKey)
          ?.Handle(new Entry(actionId), context);
        if (run == null)
          return false;
        run();
        return true;
      }
    }
  }
}
