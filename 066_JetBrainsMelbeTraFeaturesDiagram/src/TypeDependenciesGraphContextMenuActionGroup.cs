/*
 * Declares the type dependencies graph context menu: show only this type element and add all
 * referenced types, then a separator and the code entity features group.
 */
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("TypeDependenciesGraphContextMenu")]
    public class TypeDependenciesGraphContextMenuActionGroup : IAction {
        public TypeDependenciesGraphContextMenuActionGroup(ShowOnlyThisTypeElementAction showOnlyTheseAction, AddAllReferencedTypesAction addAllReferencedTypesAction, Separator sep, CodeEntityFeaturesActionGroup codeEntityFeatures) {
        }
    }
}
