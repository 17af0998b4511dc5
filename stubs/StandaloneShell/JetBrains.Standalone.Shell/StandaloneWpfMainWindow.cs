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
    // Kept untyped, so that the component is made where the runtime has no WPF (Mono): the property is made when asked for.
    private readonly Lifetime myLifetime;
    private object myMainWpfWindow;

    public StandaloneWpfMainWindow(Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    public IProperty<Window> MainWpfWindow =>
      (IProperty<Window>) (myMainWpfWindow ??= new Property<Window>(myLifetime, "StandaloneWpfMainWindow.MainWpfWindow"));
  }
}
