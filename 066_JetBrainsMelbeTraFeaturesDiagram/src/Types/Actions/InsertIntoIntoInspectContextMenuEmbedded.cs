/*
 * Declares an embedded action group that is inserted last into the Inspect context menu. Its
 * constructor takes the type dependency diagram action and has an empty body.
 */
using JetBrains.MelbeTra.Features.Inspections.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("InsertInto.TypeDependencies.InspectMenuActionGroupEmbedded", ActionGroupInsertStyles.Embedded)]
  public class InsertIntoIntoInspectContextMenuEmbedded : IAction, IInsertLast<IntoInspectContextMenu>
  {
    public InsertIntoIntoInspectContextMenuEmbedded(ShowTypeDependenciesGraphAction browseTypeHierarchyAction)
    {
    }
  }
}
