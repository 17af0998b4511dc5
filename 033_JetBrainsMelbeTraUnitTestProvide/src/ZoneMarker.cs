/*
 * Declares that these components need both the unit testing zone and the Visual Studio 16-or-later
 * front-end zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.MelbeTra.UnitTestProvider.MSTest16
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IUnitTestingZone>, IRequire<ISinceVs16FrontEnvZone>
  {
  }
}
