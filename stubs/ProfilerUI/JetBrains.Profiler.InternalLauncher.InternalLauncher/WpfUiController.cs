// Stand-in for the profiler's controller window of a profiling session (a window, not rebuilt): shown, it stays so while
// the lifetime it is shown for lives, and tells the state of the session with the product's wording.
using System.Windows.Media;
using JetBrains.Lifetimes;
using JetBrains.Profiler.InternalLauncher.UI;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.ProfilingSessions.Sessions;

namespace JetBrains.Profiler.InternalLauncher.InternalLauncher
{
  public class WpfUiController
  {
    private readonly IControllerNamingProvider myNamingProvider;

    public WpfUiController(string title, ImageSource icon, IControllerNamingProvider namingProvider)
    {
      Title = title;
      Icon = icon;
      myNamingProvider = namingProvider;
    }

    public string Title { get; }

    public ImageSource Icon { get; }

    public bool IsShown { get; private set; }

    public string StateText { get; private set; }

    public void Show(Lifetime lifetime, ConnectionsManager connectionsManager, IHostProfileSubscription hostProfileSubscription,
      ProfileInstanceOptions options, ILogKeeper logKeeper)
    {
      IsShown = true;
      StateText = myNamingProvider["StartProfilerPendingStateText"];
      lifetime.OnTermination(() => IsShown = false);
    }
  }
}
