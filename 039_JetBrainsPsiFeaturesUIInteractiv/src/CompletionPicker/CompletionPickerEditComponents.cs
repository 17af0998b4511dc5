/*
 * Gathers the UI services that completion-picker editing uses into one shell-level component,
 * available only when the WPF UI zone is active. The constructor receives each service by
 * injection and stores it for read-only access, except the UI application, which is kept behind a
 * lazy wrapper and resolved only when Environment is first read.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.IDE.UI;
using JetBrains.Application.UI.WindowManagement;
#pragma warning disable 612

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  [ShellComponent]
  [ZoneMarker(typeof (IWpfUIEnvZone))]
  public class CompletionPickerEditComponents
  {
    /// <summary>
    /// The wrapper is stored instead of its value, so constructing this component does not resolve
    /// the UI application.
    /// </summary>
    private readonly ILazy<IUIApplication> myEnvironment;

    public CompletionPickerEditComponents(ILazy<IUIApplication> environment, ITooltipManager tooltipman,
                                          IWindowsHookManager windowsHookManager,
                                          IMainWindowPopupWindowContext mainWindowPopupWindowContext,
                                          PopupWindowManager popupWindowManager)
    {
      myEnvironment = environment;
      Tooltipman = tooltipman;
      IWindowsHookManager = windowsHookManager;
      MainWindowPopupWindowContext = mainWindowPopupWindowContext;
      PopupWindowManager = popupWindowManager;
    }

    /// <summary>
    /// Each read goes through the lazy wrapper's Value.
    /// </summary>
    public IUIApplication Environment => myEnvironment.Value;

    public ITooltipManager Tooltipman { get; }

    public IWindowsHookManager IWindowsHookManager { get; }
    
    public IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; }

    public PopupWindowManager PopupWindowManager { get; }
  }
}
