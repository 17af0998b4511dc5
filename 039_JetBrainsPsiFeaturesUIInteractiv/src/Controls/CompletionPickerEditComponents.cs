/*
 * Bundles five UI services (application, tooltips, window hooks, popup windows and the main window
 * popup context) into one shell component. A completion edit box can then fetch a single object
 * instead of five.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
    [ShellComponent]
    [ZoneMarker(typeof(IUIInteractiveEnvZone))]
    public class CompletionPickerEditComponents
    {
        /// <summary>
        /// The shell's component container supplies each argument. Each one is stored as it is, and
        /// the setters are private, so these references cannot be changed from outside after
        /// construction.
        /// </summary>
        public CompletionPickerEditComponents(IUIApplication environment, ITooltipManager tooltipman, 
            IWindowsHookManager windowsHookManager, IMainWindowPopupWindowContext mainWindowPopupWindowContext, PopupWindowManager popupWindowManager)
        {
            Environment = environment;
            Tooltipman = tooltipman;
            WindowsHookManager = windowsHookManager;
            MainWindowPopupWindowContext = mainWindowPopupWindowContext;
            PopupWindowManager = popupWindowManager;
        }
        public IUIApplication Environment { get; private set; }
        public ITooltipManager Tooltipman { get; private set; }
        public IWindowsHookManager WindowsHookManager { get; private set; }
        public PopupWindowManager PopupWindowManager { get; private set; }
        public IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; private set; }
    }
}
