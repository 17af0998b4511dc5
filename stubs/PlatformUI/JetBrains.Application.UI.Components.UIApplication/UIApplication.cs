// Stand-in for the IDE's UI application (a host, not rebuilt): its main window and theming, and the shell's locks.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.Application.UI.Components.UIApplication
{
  public class UIApplication : IUIApplication
  {
    public UIApplication(IShellLocks shellLocks, ITheming theming, UIApplicationMainWindow mainWindow)
    {
      ShellLocks = shellLocks;
      Theming = theming;
      MainWindow = mainWindow;
    }

    public IShellLocks ShellLocks { get; }

    public ITheming Theming { get; }

    public UIApplicationMainWindow MainWindow { get; }
  }
}
