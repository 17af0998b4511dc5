/*
 * Declares that the components in this namespace require the unit testing zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Features.UnitTesting
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IUnitTestingZone>
  {
  }
}
