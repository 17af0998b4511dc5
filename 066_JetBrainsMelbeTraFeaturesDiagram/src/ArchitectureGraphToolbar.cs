/*
 * Declares the architecture graph toolbar group. The constructor's parameters name the actions it
 * holds, in toolbar order: undo, redo, the coupling and transitive toggles, save, advanced,
 * possible paths, collapse, expand and export. The empty body is expected, since the parameters
 * alone define the group.
 */
using JetBrains.Diagramming.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming 
{
    [ActionGroup("ArchitectureGraphToolbar", ActionGroupInsertStyles.TopLevelBeforeFirstNonTopLevel, Id = 4077, Text = "ArchitectureGraphToolbar")]
    public class ArchitectureGraphToolbar : IAction
    {
        public ArchitectureGraphToolbar(UndoActionHandler undo, RedoActionHandler redo, CouplingCalculationEnabledAction coupling, HideTransitiveClosure hideTransitiveClosure, SaveArchitectureGraphAction save, ShowAdvancedAction advanced, ShowPossiblePathsAction possiblePathsAction, CollapseGraphAction collapse, ExpandGraphAction expandGraph, ExportToPictureAction exportToPicture)
        {
        }
    }
}
