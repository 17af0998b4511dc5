/*
 * Ties this namespace's components to the launcher environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.DotTraceLauncher
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<Descriptors.IDotTraceLauncherEnvironmentZone>
  {
  }
}
