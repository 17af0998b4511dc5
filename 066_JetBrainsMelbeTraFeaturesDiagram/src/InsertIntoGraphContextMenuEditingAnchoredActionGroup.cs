/*
 * Appends the optimize references action to the end of the graph context menu through IInsertLast.
 * The ZoneMarker ties this group to ICodeEditingZone, so it is registered only where that zone is
 * active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Features.Inspections.AnalyzeReferences;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("InsertInto.GraphContextMenu.Editing.Anchored.")]
    [ZoneMarker(typeof(ICodeEditingZone))]
    public class InsertIntoGraphContextMenuEditingAnchoredActionGroup : IAction, IInsertLast<GraphContextMenuActionGroup> {
        public InsertIntoGraphContextMenuEditingAnchoredActionGroup(OptimizeReferencesAction optimizeReferencesAction) {
        }
    }
}
