/*
 * Runs a named text-control action on the backend when the alter system delivers an
 * AlterTextControlActionRequest. The request's control must exist. A disjoint selection makes the
 * request a no-op, and nothing is committed. Otherwise the action runs through
 * BackendTextControlServices, using this component's action definitions, data contexts and
 * handlers. When that call returns false, an empty NopAlterRequest is committed, which its label
 * describes as undoing side effects.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.DataContext;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.TextControl;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class TextControlActionExecutorAlter : TypedBackendAlterExecutor<AlterTextControlActionRequest>
  {
    private readonly Lifetime myLifetime;
    private readonly IActionDefs myActionDefs;
    private readonly DataContexts myDataContexts;
    private readonly IActionHandlers myActionHandlers;
    private readonly ITextControlManager myTextControlManager;

    public TextControlActionExecutorAlter(Lifetime lifetime, 
      IActionDefs actionDefs, 
      DataContexts dataContexts,
      IActionHandlers actionHandlers,
      ITextControlManager textControlManager)
    {
      // A nested lifetime owned by this component, passed to every action execution.
      myLifetime = lifetime.CreateNested().Lifetime;
      myActionDefs = actionDefs;
      myDataContexts = dataContexts;
      myActionHandlers = actionHandlers;
      myTextControlManager = textControlManager;
    }

    public override void Do(BackendAlter alter, AlterTextControlActionRequest req)
    {
      var actionId = req.ActionId;
      var textControl = myTextControlManager.TryGetTextControlById(req.TextControlId).AssertNotNull();

      // Returning here commits nothing, unlike the path taken when the action reports false.
      if (textControl.Selection.IsDisjoint())
        return;

      if (!Do(actionId, textControl))
      {
        // Reached only when ExecuteTextControlAction returns false; the commit carries no change
        // of its own.
        alter.Commit("Nop commit to undo side effects", new NopAlterRequest());
      }
    }

    /// <summary>
    /// Runs the action without any alter involved. Its boolean result is what the alter overload
    /// above uses to decide whether to commit the nop.
    /// </summary>
    public bool Do(string actionId, ITextControl textControl)
    {
      return BackendTextControlServices.ExecuteTextControlAction(myLifetime, myActionDefs, myDataContexts,
        myActionHandlers, textControl, actionId);
    }
  }
}
