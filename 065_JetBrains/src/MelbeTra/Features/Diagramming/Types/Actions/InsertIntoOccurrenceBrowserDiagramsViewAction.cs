/*
 * Declares three action groups that place existing actions into other menus and bars: the type
 * dependency diagram action goes last in the inspect menu, and the show-on-diagram action goes
 * last in the occurrence browser and type hierarchy action bars. The single constructor parameter
 * of each group names the action it holds, so the bodies stay empty.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.Inspections.Actions;
using JetBrains.MelbeTra.Features.Navigation.resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("InsertInto.TypeDependencies.InspectMenuActionGroup", ActionGroupInsertStyles.Embedded)]
  public class InsertIntoInspectMenuActionGroup : IAction, IInsertLast<InspectMenuActionGroup>
  {
    public InsertIntoInspectMenuActionGroup(ShowTypeDependenciesGraphAction browseTypeHierarchyAction)
    {
    }
  }

  [ActionGroup("InsertInto.OccurrenceBrowserDescriptor.ActionBar", ActionGroupInsertStyles.Separated)]
  public class InsertIntoOccurrenceBrowserDiagramsView : IAction, IInsertLast<OccurrenceBrowserStandardActionGroup>
  {
    public InsertIntoOccurrenceBrowserDiagramsView(ShowOnDiagramAction navFromHereAction)
    {
    }

  }
  [ActionGroup("InsertInto.TypeHierarchy.ActionBar",
    ActionGroupInsertStyles.Embedded)]
  public class InsertIntoTypeHierarchyDiagramsView : IAction, IInsertLast<TypeHierarchyActionBarActionGroup>
  {
    public InsertIntoTypeHierarchyDiagramsView(ShowOnDiagramAction navFromHereAction)
    {
    }
  }
}
