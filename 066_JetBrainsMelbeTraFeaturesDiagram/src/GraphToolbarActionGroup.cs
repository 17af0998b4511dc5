/*
 * Declares the graph toolbar group. It takes the same ten actions, in the same order, as
 * ArchitectureGraphToolbar, but sets no display text. Its members come entirely from the
 * constructor parameters, so the empty body is expected.
 */
using JetBrains.Diagramming.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("GraphToolbar", ActionGroupInsertStyles.TopLevelBeforeFirstNonTopLevel, Id = 3075)]
    public class GraphToolbarActionGroup : IAction {
        public GraphToolbarActionGroup(UndoActionHandler undoActionHandler, RedoActionHandler redoActionHandler, CouplingCalculationEnabledAction couplingCalculationEnabledAction, HideTransitiveClosure hideTransitiveClosure, SaveArchitectureGraphAction saveArchitectureGraphAction, ShowAdvancedAction showAdvancedAction, ShowPossiblePathsAction showPossiblePathsAction, CollapseGraphAction collapseGraphAction, ExpandGraphAction expandGraphAction, ExportToPictureAction exportToPictureAction) {
        }
    }
}
