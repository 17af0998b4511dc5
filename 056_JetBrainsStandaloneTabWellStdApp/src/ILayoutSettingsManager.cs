/*
 * Contract for persisting the tool-window layout string and the main window's state and position,
 * plus a signal for applying a layout.
 */
using System.Windows;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.UI.Settings;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  public interface ILayoutSettingsManager
  {
    string GetLayout();
    void SaveLayout([NotNull] string layout);
    ISimpleSignal ApplyLayout { get; }

    WindowState GetMainWindowState();
    void SaveMainWindowState(WindowState state);
    OwnedDialogPosition GetMainWindowPosition();
    void SaveMainWindowPosition(OwnedDialogPosition position);
  }
}
