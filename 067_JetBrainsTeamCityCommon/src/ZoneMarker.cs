/*
 * Ties the components in this namespace to the TeamCity add-in zone through IRequire.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.TeamCity.Product.Def;

namespace JetBrains.TeamCity.Common {
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITeamCityAddinZone> {
  }
}
