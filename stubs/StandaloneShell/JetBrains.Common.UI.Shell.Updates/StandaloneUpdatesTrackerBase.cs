// Stand-in for the standalone products' tracker of their updates (the maker's update service is not rebuilt): once the
// shell runs, it checks the product's updates, records the check, and finds nothing new.
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Common.Util.Updates;
using JetBrains.Lifetimes;
using JetBrains.UI.Updates;

namespace JetBrains.Common.UI.Shell.Updates
{
  public abstract class StandaloneUpdatesTrackerBase
  {
    protected StandaloneUpdatesTrackerBase(Lifetime lifetime, IThreading threading, UpdatesLocalInfoManager updatesLocalInfoManager,
      ProductSettingsLocation productSettingsLocation, ISettingsStore settingsStore, WebProxySettingsReader webProxySettingsReader,
      IApplicationHost product)
    {
      threading.ExecuteOrQueue(lifetime, "StandaloneUpdatesTrackerBase.CheckForUpdates", () => updatesLocalInfoManager.RecordCheck(ProductDetails));
    }

    /// <summary>The product whose updates are checked.</summary>
    protected abstract ProductDetails ProductDetails { get; }
  }
}
