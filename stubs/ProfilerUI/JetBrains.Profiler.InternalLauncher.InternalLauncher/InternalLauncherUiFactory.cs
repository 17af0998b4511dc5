// Stand-in for the profiler's factory of a profiling session's windows: the controller window, with the product's
// title, icon and wording.
using System.Windows.Media;
using JetBrains.Application;
using JetBrains.Profiler.InternalLauncher.UI;

namespace JetBrains.Profiler.InternalLauncher.InternalLauncher
{
  [ShellComponent]
  public class InternalLauncherUiFactory
  {
    public WpfUiController GetWpfUiController(string title, ImageSource icon, IControllerNamingProvider namingProvider) =>
      new WpfUiController(title, icon, namingProvider);
  }
}
