// Stand-in for the IDE integration's fixes of the product's menu in Visual Studio's main menu (the integration's base
// layers for Visual Studio 2010-2017, not rebuilt): once the shell is up (queued on its main thread), the command id of
// the menu's action is asked of the package's command handler and the fixes are applied; the base finds the menu's
// popup among the main menu bar's own popups (Visual Studio's command bars read through the automation model) and
// keeps its instance id. The main window is handed on to the fixes of later versions only.
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell.EnvDte;
using Microsoft.VisualStudio.CommandBars;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  public class VsMelbeTraMainMenuFixes
  {
    /// <summary>The id of the action of the product's menu in the main menu, as the action loader names it.</summary>
    public const string MenuActionId = "VsMelbeTraMenu";

    private readonly IEnvDteWrapper myDte;

    /// <summary>The instance id of the menu's popup; zero while it is not found.</summary>
    protected int myMelbetraMenuInstanceId;

    public VsMelbeTraMainMenuFixes(Lifetime lifetime, IThreading threading, IEnvDteWrapper dte,
      VsOleCommandTargetHandler commandTargetHandler, object mainWindow, ILogger logger)
    {
      myDte = dte;
      IsAltRFixApplicable = new Property<bool>(lifetime, "IsAltRFixApplicable");
      threading.Queue(lifetime, "VsMelbeTraMainMenuFixes", () =>
      {
        var commandId = commandTargetHandler.TryGetCommandId(MenuActionId);
        if (commandId == null)
        {
          logger.Warn("The command of the product's menu is not known.");
          return;
        }

        ApplyFixes(commandId).ContinueWith(task => logger.Warn(task.Exception), TaskContinuationOptions.OnlyOnFaulted);
      });
    }

    /// <summary>Whether Alt+R opens the product's menu.</summary>
    public IProperty<bool> IsAltRFixApplicable { get; }

    protected virtual async Task ApplyFixes(CommandID melbetraMenuCommandId)
    {
      var popup = await TryGetMainMenuBarPopup(melbetraMenuCommandId);
      if (popup != null)
        myMelbetraMenuInstanceId = popup.InstanceId;
    }

    /// <summary>The popup of the command among the main menu bar's own; null for none.</summary>
    protected Task<CommandBarPopup> TryGetMainMenuBarPopup(CommandID commandId) =>
      TryFindCommandBarPopupByCommandId(((CommandBars) myDte.CommandBars)["MenuBar"].Controls, commandId);

    /// <summary>The popup of the command among the controls; null for none.</summary>
    protected Task<CommandBarPopup> TryFindCommandBarPopupByCommandId(CommandBarControls controls, CommandID commandId)
    {
      foreach (CommandBarControl control in controls)
      {
        if (!(control is CommandBarPopup popup))
          continue;
        myDte.CommandInfo(popup, out var guid, out var id);
        if (id == commandId.ID && Guid.TryParse(guid, out var commandSet) && commandSet == commandId.Guid)
          return Task.FromResult(popup);
      }

      return Task.FromResult<CommandBarPopup>(null);
    }
  }
}
