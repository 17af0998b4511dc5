/*
 * Declares two shell-scope diagnostic contracts. The first exposes an observable out-of-process
 * flag with a toggle, plus parameterless Task commands that dump settings, shortcuts, commands,
 * window frames and editor options, or open dialogs. The second is tied by ZoneMarker to
 * IDocumentModelZone and serves a single document.
 */
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IBackendToVisualStudioInternalShellActionsInterop
  {
    IViewableProperty<bool> IsOutOfProcess { get; }
    Task ToggleOutOfProcessAsync();

    Task ShowDTEPropertiesTesterWindow();

    Task DumpActionManagerSettings();
    Task DumpActiveShortcuts();
    Task DumpAllVsCommands();
    Task DumpVsAndMelbeTraShortcuts();
    Task DumpCommandBars();
    Task DumpCommandBindings();
    Task DumpConflictingActions();
    Task DumpOverriddenVsCommands();
    Task DumpProfileSettingsTree();
    Task DumpProjectFileTypes();
    Task DumpVsWindowFrames();
    Task DumpRevisionDatabase();
    Task UpdateMultiIdeActionMapWithVsShortcuts();
    Task DumpVskFile();
    Task DumpVsSettings();
    Task DumpVsTextViewClassificationTags();
    Task DumpVsTextViewOptions();
    Task OpenVsOptions();
    Task DumpVsSharedSettings();
  }

  [FrontendShellComponentInterface]
  [ZoneMarker(
    typeof (IDocumentModelZone))]
  [RdRpc]
  public interface IBackendToVisualStudioInternalShellDocumentActionsInterop
  {
    /// <summary>
    /// Unlike the other dump calls, this one returns its dump as a string and takes a
    /// caller-supplied description of the document.
    /// </summary>
    Task<string> DumpVsEnumOleUndoUnits(RunningDocumentId runningDocumentId, string documentDescription);
  }
}
