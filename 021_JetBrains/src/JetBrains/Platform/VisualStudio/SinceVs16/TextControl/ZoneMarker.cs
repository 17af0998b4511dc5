/*
 * Zone marker stating that this namespace needs the VS text controls and RD framework zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl
{
  [ZoneMarker]
  // MelbeTra disable once UnusedMember.Global
  public class ZoneMarker : IRequire<IVsTextControlsZone>, IRequire<IRdFrameworkZone>
  {
  }
}
