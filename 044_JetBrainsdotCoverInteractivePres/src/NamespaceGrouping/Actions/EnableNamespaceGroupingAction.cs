/*
 * A checkable menu action, inserted first into the workspace view features group, that toggles the
 * FlattenNamespaces flag of the snapshot presentation state. Update finds that state through the
 * snapshot presentation container in the data context. It hides the action when the state is
 * unavailable, and otherwise shows the flag as the check mark. Execute repeats the same lookup and
 * inverts the flag. Each method gets its own context, so neither keeps the state between calls.
 */
namespace JetBrains.dotCover.Interactive.Presentation.NamespaceGrouping.Actions
{
    using JetBrains.Application.DataContext;
    using JetBrains.Application.UI.ActionsRevised.Menu;
    using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
    using JetBrains.Application.UI.Actions;
    using JetBrains.dotCover.Interactive.Presentation.Resources;
    using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
    using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
    using JetBrains.dotCover.Interactive.Core.PresentationState.Model.Interface;
    using JetBrains.dotCover.Shared.LightContainer;

    [Action("Flatten namespaces", Icon = typeof(WorkspaceViewThemedIcons.FlattenNamespaces))]
    public class EnableNamespaceGroupingAction : ICheckableAction, IInsertFirst<WorkspaceViewFeaturesActionGroup>
    {
        public bool Update(IDataContext context, CheckedActionPresentation presentation)
        {
            var presentationContainer = context.GetData(WorkspaceDataConstants.SnapshotPresentationContainer);
            var presentationState = presentationContainer?.TryGetComponent<ISnapshotPresentationState>();

            // The state is null both when the container is missing and when the container has no
            // ISnapshotPresentationState component.
            if (presentationState == null)
            {
                // The action is hidden and false is returned, so it is neither shown nor usable
                // without a state.
                presentation.Visible = false;
                return false;
            }

            // The check mark mirrors the flag, so a checked item means namespaces are currently
            // flattened.
            presentation.Checked = presentationState.FlattenNamespaces.Value;
            return true;
        }

        public void Execute(IDataContext context)
        {
            var presentationContainer = context.GetData(WorkspaceDataConstants.SnapshotPresentationContainer);
            var presentationState = presentationContainer?.TryGetComponent<ISnapshotPresentationState>();
            // Without a state, Execute silently does nothing.
            if (presentationState == null)
                return;

            // The flag flips, for example from false to true, and the next Update then shows the
            // item as checked.
            presentationState.FlattenNamespaces.Value = !presentationState.FlattenNamespaces.Value;
        }
    }
}
