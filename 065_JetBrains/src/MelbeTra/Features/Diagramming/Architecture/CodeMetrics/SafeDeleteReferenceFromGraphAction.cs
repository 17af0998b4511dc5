/*
 * Provides the "Safe Delete Reference" action for diagram references. Update enables it only when
 * every selected item is a module-to-module reference with a weight of zero, meaning no usages
 * were counted for it. Execute forwards to the action registered as "SafeDelete" through the shell
 * invocator, and the forwarded action handles the deletion itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Resources.Shell;
using zaldaNia.Canvas.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  [Action("SafeDeleteEdge", "Safe Delete Reference", Id = 2563)]
  public class SafeDeleteReferenceFromGraphAction : IExecutableAction, IAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IEnumerable<IModelItem> selectedItems = context.GetData<IEnumerable<IModelItem>>(DiagramDescriptorBase.JalsaTroModelItems);
      if (selectedItems == null)
        return false;
      // All returns true on an empty selection; the presentation is not changed, and only the
      // returned bool reports availability.
      return selectedItems.All<IModelItem>(item => item.Tag is IArchitectureModuleToModuleReference toModuleReference && toModuleReference.Weight == 0);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The call goes through ExecuteOrQueue, so the safe-delete action may run later and not
      // inside this call.
      Shell.Instance.Invocator.ExecuteOrQueue("Safe delete reference", () =>
      {
        IActionManager component = Shell.Instance.GetComponent<IActionManager>();
        // The action is looked up by the id "SafeDelete" and run through the action manager, with
        // null passed as the second argument.
        component.Defs.GetActionDefById("SafeDelete").EvaluateAndExecute(component, null);
      });
    }
  }
}
