/*
 * Adds a menu command, with keyboard shortcuts and the filter icon, to the coverage provider
 * action group; the command opens the coverage filters editor. Update returns true without
 * touching the presentation or calling nextUpdate. Execute resolves the EditFiltersRoutine
 * component from the data context and hands all the work to it.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions
{
  [Action("&Edit Coverage Filters...", Id = 4925, VsShortcuts = new[] { "Control+Alt+K F",
                                                                        "Control+Alt+K Control+Alt+F" },
                                                       IdeaShortcuts = new[] { "Control+Alt+K F",
                                                                               "Control+Alt+K Control+Alt+F" },
                                                       Icon = typeof(CommonThemedIcons.Filter)), UsedImplicitly]
  public class EditFiltersAction : IExecutableAction,
                                   IInsertLast<CoverageProviderActionGroup>
  {
    // Returning true with no further checks keeps the command available whatever the context
    // holds, and nextUpdate is never chained.
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The routine shows a modal dialog, so this call returns only after the editor closes and
      // any accepted changes are written.
      context.GetComponent<EditFiltersRoutine>().EditFilters();
    }
  }
}
