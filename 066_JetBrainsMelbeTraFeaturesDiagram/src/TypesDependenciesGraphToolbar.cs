/*
 * Declares the type dependencies graph toolbar: the refresh, drag-and-drop refactoring, undo, redo
 * and export actions, followed by the filter and grouping subgroups. The constructor parameters
 * define both the members and their order.
 */
using JetBrains.Diagramming.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("TypesDependenciesGraphToolbar", ActionGroupInsertStyles.TopLevelBeforeFirstNonTopLevel, Id = 4076, Text = "TypesDependenciesGraphToolbar")]
    public class TypesDependenciesGraphToolbar : IAction {
        public TypesDependenciesGraphToolbar(RefreshAction refresh, AllowDragNDropRefactoringAction dragNDrop, UndoActionHandler undo, RedoActionHandler redo, ExportToPictureAction exportToPictureAction, TypeDependenciesFilterActionGroup filter, TypeDependenciesGroupingActionGroup grouping) {
        }
    }
}
