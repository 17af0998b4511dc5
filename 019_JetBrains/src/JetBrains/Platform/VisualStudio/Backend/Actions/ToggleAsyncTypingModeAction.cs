/*
 * Flips the stored preference for the checkable zone bound to IVisualStudioAlterZone, saves it,
 * and then asks whether to restart so the change takes effect; the action sits last in
 * InternalOopMenu.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.Environment;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Util;
using System.Linq;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.I18n;
using JetBrains.Diagnostics;

namespace JetBrains.Platform.VisualStudio.Backend.Actions {
  [Action(
    "Toggle Async Typing",
    VsShortcuts = new[] {"Control+Alt+Shift+D1 T"},
    IdeaShortcuts = new[] {"Control+Alt+Shift+D1 T"})]
  public class ToggleAsyncTypingModeAction : IExecutableAction, IInsertLast<InternalOopMenu> {
    public bool Update(IDataContext context, ActionPresentation presentation,
      DelegateUpdate nextUpdate) {
      // The action is always available: it never looks at the context or defers to nextUpdate.
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var zonePreferenceChecker = context.GetComponent<ZoneUserPreferenceChecker>();

      // Only the first checkable zone whose interface binds to IVisualStudioAlterZone is toggled;
      // if there is none, NotNull fails with the given message rather than passing null on.
      var zone = zonePreferenceChecker.CheckableZones.FirstOrDefault(z => z.Zone.ZoneInterfaceType.Bind() == typeof (IVisualStudioAlterZone)).NotNull("There is no alter zone in checkable zones");
      var currentAsyncTypingState = zone.Checked.Value;
      var isEnabled = !currentAsyncTypingState;
      zone.Checked.Value = isEnabled;
      // Saving happens before the prompt, so the new value is kept even if the user answers No.
      zonePreferenceChecker.Save();

      var text = isEnabled ? "Async Typing is enabled. Restart VS to apply?" : "Async Typing is disabled. Restart VS to apply?";
      var result = MessageBox.ShowYesNo(text.NON_LOCALIZABLE());
      if (result) {
        // Yes requests a shutdown flagged as user-requested; No leaves the preference saved but
        // not yet applied.
        context.TryGetComponent<ApplicationShutdownRequests>().NotNull("There is no ApplicationShutdownRequests available").ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.UserRequest);
      }
    }
  }
}
