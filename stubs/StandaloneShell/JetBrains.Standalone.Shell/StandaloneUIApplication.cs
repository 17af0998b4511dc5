// Stand-in for the standalone shell's UI application (the host's main window, not rebuilt): the shell's locks that its
// windows work under; no window is drawn here, so it has no primary window.
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;

namespace JetBrains.Standalone.Shell
{
  [ShellComponent]
  public class StandaloneUIApplication : IUIApplication, IMainWindow
  {
    public StandaloneUIApplication(IShellLocks shellLocks)
    {
      ShellLocks = shellLocks;
    }

    public IShellLocks ShellLocks { get; }

    public IWin32Window GetPrimaryWindow() => null;
  }
}
