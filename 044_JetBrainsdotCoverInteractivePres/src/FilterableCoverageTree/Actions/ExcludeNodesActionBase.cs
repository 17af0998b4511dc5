/*
 * Picks the coverage nodes an exclude action should work on, using the UI data context. It reads
 * the workspace presenter and the snapshot presentation container, then chooses a source by the
 * current view mode. In coverage tree mode it uses the tree feature's active node ids. In
 * hot-spots mode it uses the active type node, wrapped in a one-element array. Null is returned
 * when either context value is missing, when the needed feature component is absent, or when
 * neither mode matches.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Actions
{
    using JetBrains.Annotations;
    using JetBrains.Application.DataContext;
    using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
    using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
    using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
    using JetBrains.dotCover.Shared.LightContainer;
    using JetBrains.dotCover.Workspace.Contract.CoverageTree;

    internal abstract class ExcludeNodesActionBase
    {
        protected CoverageNodeId[] GetActiveNodeIds([NotNull] IDataContext context)
        {
            var workspacePresenter = context.GetData(WorkspaceDataConstants.WorkspacePresenter);
            var presentationContainer = context.GetData(WorkspaceDataConstants.SnapshotPresentationContainer);

            if (workspacePresenter == null || presentationContainer == null)
                return null;

            // In coverage tree mode, the feature's ActiveNodeIds array is returned as it stands,
            // or null if the component cannot be found.
            if (workspacePresenter.ViewMode.Value == CoverageTreeViewMode.Value)
            {
                var feature = presentationContainer.TryGetComponent<ICoverageTreeFeaturePresenter>();
                return feature?.ActiveNodeIds;
            }
            
            if (workspacePresenter.ViewMode.Value == HotSpotsViewMode.Value)
            {
                var feature = presentationContainer.TryGetComponent<IHotSpotsFeaturePresenter>();
                CoverageNodeId nodeId = feature?.ActiveTypeNodeId;
                // A missing hot-spot type node falls through to the final null rather than an
                // empty array, so callers must check for null.
                if (nodeId != null)
                    return new[] { nodeId };
            }

            return null;
        }
    }
}
