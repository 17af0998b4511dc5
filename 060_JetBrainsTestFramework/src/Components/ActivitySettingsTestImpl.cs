/*
 * Shell component that replaces the activity tracking settings and turns tracking off as soon as
 * it is constructed.
 */
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.UsageStatistics;

namespace JetBrains.TestFramework.Components
{
  [ShellComponent]
  public class ActivitySettingsTestImpl : ActivityTrackingSettings
  {
    public ActivitySettingsTestImpl(Lifetime lifetime, WebProxySettingsReader proxySettings, ISettingsStore store)
      : base(lifetime, proxySettings, store)
    {
      // The flag is cleared after the base constructor has run, so the base's initial value is
      // overwritten on every construction.
      ActivityTrackingEnabled.Value = false;
    }
  }
}
