/*
 * Declares that this namespace's zone requires the RdFramework zone.
 */
using JetBrains.Platform.RdFramework;
using JetBrains.Application.BuildScript.Application.Zones;


namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdFrameworkZone> { }
}
