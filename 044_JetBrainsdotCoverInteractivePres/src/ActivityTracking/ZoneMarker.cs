/*
 * Declares that this assembly's components require the activity-tracking implementation zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Interactive.Core.ActivityTracking;

namespace JetBrains.dotCover.Interactive.Presentation.ActivityTracking
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverActivityTrackingImplZone>
  {
  }
}
