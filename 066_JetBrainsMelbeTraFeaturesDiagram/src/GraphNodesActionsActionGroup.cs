/*
 * Declares the node selection group, labelled "Selection". It gathers show only selected, add
 * dependent, add referenced, show this with referenced or dependent projects, and show only target
 * and source. The constructor parameters alone define its members.
 */
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("GraphNodesActions", ActionGroupInsertStyles.TopLevelBeforeFirstNonTopLevel, Id = 3076, Text = "Selection")]
    public class GraphNodesActionsActionGroup : IAction {
        public GraphNodesActionsActionGroup(ShowOnlySelectedItemsAction showOnlySelectedItemsAction, AddDependentAction addDependentAction, AddReferencedAction addReferencedAction, ShowThisAndReferencedProjectsAction showThisAndReferencedProjectsAction, ShowThisAndDependentProjectsAction showThisAndDependentProjectsAction, ShowOnlyTargetAndSourceAction showOnlyTargetAndSourceAction) {
        }
    }
}
