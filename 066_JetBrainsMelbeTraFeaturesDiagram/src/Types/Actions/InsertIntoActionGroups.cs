/*
 * Three action-group registrations, each appending an action to the end of a host group:
 * ShowOnDiagramAction to the occurrence browser bar and to the type hierarchy bar, and
 * ShowTypeDependenciesGraphAction to the inspect menu. The constructor bodies are empty, so the
 * parameters matter only through their types.
 */
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Features.Inspections.Actions;
using JetBrains.MelbeTra.Features.Navigation.resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("InsertInto.OccurrenceBrowserDescriptor.ActionBar")]
  public class InsertIntoOccurrenceBrowserDiagramsView : IInsertLast<OccurrenceBrowserStandardActionGroup>
  {
    public InsertIntoOccurrenceBrowserDiagramsView(ShowOnDiagramAction navFromHereAction)
    {
    }
  }

  [ActionGroup("InsertInto.TypeHierarchy.ActionBar")]
  public class InsertIntoTypeHierarchyDiagramsView : IInsertLast<TypeHierarchyActionBarActionGroup>
  {
    public InsertIntoTypeHierarchyDiagramsView(ShowOnDiagramAction navFromHereAction)
    {
    }
  }

  [ActionGroup("InsertInto.TypeDependencies.InspectMenuActionGroup")]
  public class InsertIntoInspectMenuActionGroup : IInsertLast<InspectMenuActionGroup>
  {
    public InsertIntoInspectMenuActionGroup(ShowTypeDependenciesGraphAction browseTypeHierarchyAction)
    {
    }
  }
}
