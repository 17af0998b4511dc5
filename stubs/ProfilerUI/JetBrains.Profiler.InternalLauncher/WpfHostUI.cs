// Stand-in for the profiler host's questions to the user in the product's windows (a host, not rebuilt): it is told the
// product's name and main window, and asks nothing here.
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;

namespace JetBrains.Profiler.InternalLauncher
{
  public class WpfHostUI : IHostUI
  {
    public WpfHostUI(IThreading threading, string productName, IMainWindow mainWindow)
    {
      ProductName = productName;
      MainWindow = mainWindow;
    }

    public string ProductName { get; }

    public IMainWindow MainWindow { get; }
  }
}
