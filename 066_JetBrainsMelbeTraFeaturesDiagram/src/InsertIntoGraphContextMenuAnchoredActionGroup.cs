/*
 * Places a block of actions at the start of the graph context menu, as
 * IInsertFirst<GraphContextMenuActionGroup> requests. The block holds the node selection group and
 * the type dependencies action, then a separator and the path action. Another separator follows,
 * then the reference delete action and the code entity features group.
 */
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("InsertInto.GraphContextMenu.Anchored.")]
    public class InsertIntoGraphContextMenuAnchoredActionGroup : IAction, IInsertFirst<GraphContextMenuActionGroup> {
        public InsertIntoGraphContextMenuAnchoredActionGroup(GraphNodesActionsActionGroup graphNodesActionsActionGroup, ShowTypeDependenciesGraphAction showTypeDependenciesGraphAction, Separator sep, ShowPathAction showPathAction, Separator sep1, SafeDeleteReferenceFromGraphAction safeDeleteReferenceFromGraphAction, CodeEntityFeaturesActionGroup codeEntityFeaturesActionGroup) {
        }
    }
}
