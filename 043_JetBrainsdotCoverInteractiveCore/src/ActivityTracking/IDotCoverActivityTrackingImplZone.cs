using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Interactive.Core.ActivityTracking
{
  /// <summary>
  /// The zone of the tracking of the user's activity; the presentation's tracking interceptor requires it.
  /// </summary>
  [ZoneDefinition]
  public interface IDotCoverActivityTrackingImplZone : IZone
  {
  }
}
