// Stand-in for the parts of the IDE's UI application (a host, not rebuilt) that are the shell's components: its main
// window (whose active window is its frame) and its branding; an address opens in the system's browser. Its windows run on
// the threading of its shell locks, and its settings are the shell's settings store.
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.StdApplicationUI;

namespace JetBrains.Application.UI.Components
{
  public static class UIApplicationEx
  {
    extension(IUIApplication application)
    {
      public IMainWindow MainWindow => application as IMainWindow ?? ShellComponent<IMainWindow>();

      public IWindowBranding WindowBranding => application as IWindowBranding ?? ShellComponent<IWindowBranding>();

      public void OpenUri(string uri) => System.Diagnostics.Process.Start(uri);

      public JetBrains.Application.Threading.IThreading Threading => application.ShellLocks;

      public JetBrains.Application.Settings.ISettingsStore Settings => ShellComponent<JetBrains.Application.Settings.ISettingsStore>();

      /// <summary>The shell's hooks of the windows' messages.</summary>
      public JetBrains.Application.Interop.NativeHook.IWindowsHookManager WindowsHookManager =>
        application as JetBrains.Application.Interop.NativeHook.IWindowsHookManager ?? ShellComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>();

      /// <summary>The handle of the window that owns the IDE's dialogs: its main window's frame.</summary>
      public System.IntPtr GetDialogOwnerHandle() => application.MainWindow.GetPrimaryWindow()?.Handle ?? System.IntPtr.Zero;
    }

    extension(IMainWindow window)
    {
      /// <summary>The window of the IDE that has the focus: its frame here.</summary>
      public JetBrains.DataFlow.IProperty<System.Windows.Forms.IWin32Window> ActiveWindow =>
        new JetBrains.DataFlow.Property<System.Windows.Forms.IWin32Window>("MainWindow.ActiveWindow", window.GetPrimaryWindow());
    }

    private static T ShellComponent<T>() where T : class =>
      System.Linq.Enumerable.FirstOrDefault(JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponents<T>());
  }
}
