/*
 * Blocks Visual Studio debugger data tip windows with a Windows CBT hook on the thread that runs
 * the install step, and raises OnCreateDataTipWnd for each one blocked. The hook is installed
 * whenever the DataTipsEnabled setting becomes true and removed when that value's lifetime ends.
 * It only blocks windows while DisableVsDataTips is true.
 */
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  [ShellComponent]
  public class VsDebugDataTipDisableMonitor
  {
    private readonly Lifetime myLifetime;
    private readonly IThreading myThreading;
    private const int HOOK_CODE_HCBT_CREATEWND = 3;
    private const int HOOK_TYPE_WH_CBT = 5;
    public readonly IProperty<bool> DisableVsDataTips;
    public SimpleSignal OnCreateDataTipWnd { get; }

    public unsafe VsDebugDataTipDisableMonitor(Lifetime lifetime, ISettingsStore settingsStore, IThreading threading)
    {
      myLifetime = lifetime;
      myThreading = threading;
      OnCreateDataTipWnd = new SimpleSignal(myLifetime, "OnCreateDataTipWnd");
      DisableVsDataTips = new Property<bool>(myLifetime, "DisableVsDataTips", false);
      var settingsStoreLive = settingsStore.BindToContextLive(myLifetime, ContextRange.ApplicationWide);
      var settingsProperty =
        settingsStoreLive.GetValueProperty(myLifetime,
          settingsStore.Schema.GetScalarEntry((DebuggerSettings settings) => settings.DataTipsEnabled), null);
      // One delegate serves every install; AddRef ties it to the value's lifetime so it stays
      // alive while native code holds the hook.
      var hookproc = new JetBrains.Interop.WinApi.Functions.HOOKPROC(Hook);
      settingsProperty.ForEachValue(myLifetime, (lt, value) =>
      {
        // A false value installs nothing.
        if (!value) return;
        threading.ExecuteOrQueue(lifetime, "Install window hook", () =>
        {
          lt.AddRef(hookproc);
          void* hookHandle = User32Dll.SetWindowsHookExW(HOOK_TYPE_WH_CBT, hookproc, null, Kernel32Dll.GetCurrentThreadId());
          if (hookHandle != null) // hookHandle is not nullptr
          {
            lt.AddAction(() =>
            {
              threading.ExecuteOrQueue("Uninstall window hook", () => { User32Dll.UnhookWindowsHookEx(hookHandle); });
            });
          }
        });
      });
    }

    private unsafe nint Hook(int code, nint wparam, nint lparam)
    {
      if (DisableVsDataTips.Value && code == HOOK_CODE_HCBT_CREATEWND &&
          User32Dll.Helpers.GetWindowClassName(wparam) == "VSDebugger CDataTipWnd")
      {
        // The signal fires later through the queue, not inside the hook callback.
        myThreading.Queue(myLifetime, "FireOnCreateDataTipWnd", () => OnCreateDataTipWnd.Fire());
        // A nonzero return for HCBT_CREATEWND tells Windows not to create the window.
        return (nint)1;
      }

      // Every other event goes on to the next hook unchanged.
      return User32Dll.CallNextHookEx(null, code, wparam, lparam);
    }
  }
}
