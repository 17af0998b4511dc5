using System;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Util;
using Microsoft.VisualStudio.CommandBars;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Actions
{
  /// <summary>
  /// The other piece of the opener: the instance ids of the product's menu and of Visual Studio's Extensions menu,
  /// found once among the popups of the main menu bar (the product's menu at its top level or in Extensions), and
  /// the menu item's internal method that opens a submenu as the keyboard does.
  /// </summary>
  public partial class OpenMelbeTraMainMenuSinceVs16
  {
    private void EnsureInitialized()
    {
      if (myIsInitialized)
        return;
      myIsInitialized = true;

      myOpenSubmenuWithKeyboardMethod = typeof(MenuItem).GetMethod("OpenSubmenuWithKeyboard",
        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

      var melbetraMenuCommandId = GetMelbeTraMenuCommandID();
      if (melbetraMenuCommandId == null)
      {
        ILoggerEx.Warn(myLogger, "The command of the MelbeTra menu is not known.");
        return;
      }

      var menuBar = ((CommandBars) myDte.CommandBars)["MenuBar"];
      var extensionsPopup = TryFindPopup(menuBar.Controls, ourVsExtensionsMenuCommandId);
      var melbetraPopup = TryFindPopup(menuBar.Controls, melbetraMenuCommandId) ??
                          (extensionsPopup == null ? null : TryFindPopup(extensionsPopup.Controls, melbetraMenuCommandId));
      myExtensionsMenuInstanceId = extensionsPopup?.InstanceId ?? 0;
      myMelbetraMenuInstanceId = melbetraPopup?.InstanceId ?? 0;
    }

    [CanBeNull]
    private CommandBarPopup TryFindPopup([NotNull] CommandBarControls controls, [NotNull] CommandID commandId)
    {
      foreach (CommandBarControl control in controls)
      {
        if (!(control is CommandBarPopup popup))
          continue;
        myDte.Commands.CommandInfo(popup, out var guid, out var id);
        if (id == commandId.ID && Guid.TryParse(guid, out var commandSet) && commandSet == commandId.Guid)
          return popup;
      }

      return null;
    }
  }
}
