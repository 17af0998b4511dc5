// Stand-in for the IDE's UI application as the simpler services see it (a host, not rebuilt): its main window.
using JetBrains.Application.StdApplicationUI;

namespace JetBrains.Application.UI.Components
{
  public interface IUIApplicationSimple
  {
    IMainWindow MainWindow { get; }
  }
}
