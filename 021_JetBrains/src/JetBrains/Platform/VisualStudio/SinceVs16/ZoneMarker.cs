/*
 * Zone marker stating that this namespace needs the since-VS16 front-end environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16
{
  [ZoneMarker]
  // MelbeTra disable once UnusedMember.Global
  public class ZoneMarker : IRequire<ISinceVs16FrontEnvZone>
  {
  }
}
