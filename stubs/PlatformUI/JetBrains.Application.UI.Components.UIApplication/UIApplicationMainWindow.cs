// Stand-in for the IDE's main window as its UI application shows it (a host, not rebuilt): the window that is active now
// (none when none is), as the host sets it.
using System.Windows.Forms;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components.UIApplication
{
  public class UIApplicationMainWindow
  {
    public IProperty<IWin32Window> ActiveWindow { get; } = new Property<IWin32Window>("MainWindow.ActiveWindow");
  }
}
