/*
 * Requires the dotCover interactive UI zone for the components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation
{
  [ZoneMarker]
  public class ZoneMarker: IRequire<IDotCoverInteractiveUIZone>
  {
  }
}
