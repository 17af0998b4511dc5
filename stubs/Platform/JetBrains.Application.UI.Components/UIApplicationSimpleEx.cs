// Stand-in for the parts of the IDE's UI application as the simpler services see it (a host, not rebuilt) that are the
// shell's components: its branding, and the threading of its windows (the shell locks').
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.Components
{
  public static class UIApplicationSimpleEx
  {
    extension(IUIApplicationSimple application)
    {
      public IWindowBranding WindowBranding => application as IWindowBranding ?? ShellComponent<IWindowBranding>();

      public IThreading Threading => (application as IUIApplication)?.ShellLocks ?? ShellComponent<IShellLocks>();
    }

    private static T ShellComponent<T>() where T : class =>
      System.Linq.Enumerable.FirstOrDefault(JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponents<T>());
  }
}
