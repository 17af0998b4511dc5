/*
 * Groups six UI services into one shell-level object: the application, tooltips, Windows hooks,
 * the main-window popup context, popup windows and fonts. Code that needs all of them can take a
 * single dependency. The component container passes each service to the constructor, and each is
 * exposed unchanged as a get-only property.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>
  /// The zone marker ties this component to the WPF UI environment zone.
  /// </summary>
  [ShellComponent]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  public class CompletionPickerEditComponents
  {
    public IUIApplication Environment { get; }
    public ITooltipManager Tooltipman { get; }
    public IWindowsHookManager WindowsHookManager { get; }
    public IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; }
    public PopupWindowManager PopupWindowManager { get; }
    public IFontsManager FontsManager { get; }

    /// <summary>
    /// Each argument is stored as given, and the properties have no setters, so the services stay
    /// fixed after construction.
    /// </summary>
    public CompletionPickerEditComponents(IUIApplication environment, ITooltipManager tooltipman, IWindowsHookManager windowsHookManager, IMainWindowPopupWindowContext mainWindowPopupWindowContext, PopupWindowManager popupWindowManager, IFontsManager fontsManager)
    {
      Environment = environment;
      Tooltipman = tooltipman;
      WindowsHookManager = windowsHookManager;
      MainWindowPopupWindowContext = mainWindowPopupWindowContext;
      PopupWindowManager = popupWindowManager;
      FontsManager = fontsManager;
    }
  }
}
