/*
 * Internal action that asks the context for an IProjectChangeTrackerReloader and, when one is
 * found, marks all projects dirty through it.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions.Internal
{
  [Action("Set all projects as dirty for Solution Builder")]
  public class SetAllProjectsAsDirtyForSolutionBuilderAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The item is available only when the reloader component can be resolved from the context.
      var projectChangeTrackerReloader = context.TryGetComponent<IProjectChangeTrackerReloader>();
      return projectChangeTrackerReloader != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The component is resolved again rather than stored because Update and Execute each receive
      // their own context; if it is missing, the call does nothing.
      var projectChangeTrackerReloader = context.TryGetComponent<IProjectChangeTrackerReloader>();
      if (projectChangeTrackerReloader == null)
        return;
      
      projectChangeTrackerReloader.MarkAllProjectsAsDirty();
    }
  }
}
