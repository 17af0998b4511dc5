// Stand-in for the IDE's setting of whether the user's activity is tracked (a host service, not rebuilt): off unless
// set.
using JetBrains.Application.Communication;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UsageStatistics
{
  public class ActivityTrackingSettings
  {
    public ActivityTrackingSettings(Lifetime lifetime, WebProxySettingsReader proxySettings, ISettingsStore store)
    {
      ActivityTrackingEnabled = new Property<bool>(lifetime, "ActivityTrackingSettings.ActivityTrackingEnabled");
    }

    public IProperty<bool> ActivityTrackingEnabled { get; }
  }
}
