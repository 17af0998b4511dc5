// Stand-in for the standalone shell's main window as WPF sees it (the host's, not rebuilt): the window that owns the
// dialogs; none is made here.
using System.Windows;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.Standalone.Shell
{
  [ShellComponent]
  public class StandaloneWpfMainWindow : IWpfMainWindow
  {
    public StandaloneWpfMainWindow(Lifetime lifetime)
    {
      MainWpfWindow = new Property<Window>(lifetime, "StandaloneWpfMainWindow.MainWpfWindow");
    }

    public IProperty<Window> MainWpfWindow { get; }
  }
}
