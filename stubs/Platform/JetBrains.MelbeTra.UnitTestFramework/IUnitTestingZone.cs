// Stand-in for the zone of the unit testing features.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestingZone : IZone
  {
  }
}
