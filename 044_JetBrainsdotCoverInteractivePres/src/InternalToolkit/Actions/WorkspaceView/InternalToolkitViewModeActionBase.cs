/*
 * Gates the internal toolkit's view-mode actions on an IInternalToolkitAvailabilityTracker taken
 * from the data context. Update hides the action and returns false when the tracker is missing or
 * its Available value is false. Execute does nothing in that case. When the toolkit is available,
 * both calls pass through to WorkspaceViewModeActionBase unchanged.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;

// MelbeTra disable once CheckNamespace
namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Actions.WorkspaceView
{
  internal abstract class InternalToolkitViewModeActionBase : WorkspaceViewModeActionBase
  {
    public override bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // TryGetComponent can yield null, so a context without the tracker is treated the same as an
      // unavailable toolkit.
      var tracker = context.TryGetComponent<IInternalToolkitAvailabilityTracker>();
      if (tracker == null || !tracker.Available.Value)
      {
        presentation.Visible = false;
        return false;
      }

      return base.Update(context, presentation);
    }

    public override void Execute(IDataContext context)
    {
      // The check is repeated here rather than relying on an earlier Update, so the base action
      // never runs while the tracker is absent or reports false.
      var tracker = context.TryGetComponent<IInternalToolkitAvailabilityTracker>();
      if (tracker == null || !tracker.Available.Value)
      {
        return;
      }

      base.Execute(context);
    }
  }
}
