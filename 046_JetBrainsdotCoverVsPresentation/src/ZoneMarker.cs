/*
 * Declares that components in this namespace require the dotCover Visual Studio UI zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Vs.Presentation
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverVisualStudioUIZone>
  {
  }
}
