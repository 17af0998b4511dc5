/*
 * Declares an action-bar group, marked to go last in the occurrence browser's standard group; its
 * constructor takes the show-on-diagram action but stores nothing.
 */
using JetBrains.MelbeTra.Features.Navigation.resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("InsertInto.OccurenceBrowserDescriptor.ActionBar")]
  public class InsertIntoOccurenceBrowserDiagramsView
    : IAction, IInsertLast<OccurrenceBrowserStandardActionGroup>
  {
    public InsertIntoOccurenceBrowserDiagramsView(ShowOnDiagramAction navFromHereAction)
    {}
  }
}
