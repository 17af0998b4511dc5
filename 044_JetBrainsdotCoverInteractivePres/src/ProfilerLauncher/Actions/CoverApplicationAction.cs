/*
 * Adds a menu action that starts covering an application, with the Ctrl+Alt+K K chord in both the
 * Visual Studio and IDEA shortcut schemes, placed first in the coverage provider action group.
 * Running it resolves the cover-application routine from the data context and hands control to it.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  [Action("&Cover Application...",
    Icon = typeof (CommonThemedIcons.DotCoverExecute),
    VsShortcuts = new [] {"Control+Alt+K K", "Control+Alt+K Control+Alt+K"},
    IdeaShortcuts = new [] {"Control+Alt+K K", "Control+Alt+K Control+Alt+K"},
    Id = 7435)]
  public class CoverApplicationAction : InterceptableDotCoverAction,
                                        IInsertFirst<CoverageProviderActionGroup>
  {
    // Returns true for every context, without changing the presentation or calling nextUpdate.
    protected override bool PerformUpdate(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    // The routine is resolved from the context on each execution, and nextExecute is not called,
    // so the routine is the whole effect of the action.
    protected override void PerformExecute(IDataContext context, DelegateExecute nextExecute)
    {
      var coverApplicationRoutine = context.GetComponent<ICoverApplicationRoutine>();
      coverApplicationRoutine.CoverApplication();
    }
  }
}
