// Stand-in for the platform's activator of the product's internal mode: what the next start takes for it, when set.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Application.Environment
{
  public class InternalModeProductZoneActivator : IActivate<IInternalVisibilityZone>
  {
    public static bool? OverrideInternalModeOnNextStart { get; set; }

    /// <summary>The internal mode is on only where the next start is set to take it.</summary>
    bool IActivate<IInternalVisibilityZone>.ActivatorEnabled() => OverrideInternalModeOnNextStart == true;
  }
}
