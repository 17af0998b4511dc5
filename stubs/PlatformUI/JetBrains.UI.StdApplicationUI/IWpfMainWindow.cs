// Stand-in for the IDE's main window as WPF sees it (a host, not rebuilt): the window that owns the IDE's dialogs; none
// while the host has no WPF window.
using System.Windows;
using JetBrains.DataFlow;

namespace JetBrains.UI.StdApplicationUI
{
  public interface IWpfMainWindow
  {
    IProperty<Window> MainWpfWindow { get; }
  }
}
