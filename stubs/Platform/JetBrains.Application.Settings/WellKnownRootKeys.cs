// Stand-in for the platform's root keys of settings, which the settings keys hang under.

namespace JetBrains.Application.Settings
{
  public static class WellKnownRootKeys
  {
    /// <summary>The settings of the environment.</summary>
    public sealed class EnvironmentSettings
    {
    }

    /// <summary>The settings of housekeeping.</summary>
    public sealed class HousekeepingSettings
    {
    }
  }
}
