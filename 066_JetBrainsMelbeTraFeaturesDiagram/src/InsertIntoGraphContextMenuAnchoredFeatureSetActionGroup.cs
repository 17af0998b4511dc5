/*
 * Declares an action group with no behaviour of its own; its attribute supplies a string id and an
 * embedded insert style, and its generic interface names another action group as its type
 * argument.
 */
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming
{
    [ActionGroup("InsertInto.GraphContextMenu.Anchored.FeatureSet", ActionGroupInsertStyles.Embedded)]
    public class InsertIntoGraphContextMenuAnchoredFeatureSetActionGroup : IAction, IInsertLast<InsertIntoGraphContextMenuAnchoredActionGroup>
    {
        public InsertIntoGraphContextMenuAnchoredFeatureSetActionGroup(CodeEntityFeaturesActionGroup codeEntitiyFeaturesActionGroup)
        {
        }
    }
}
