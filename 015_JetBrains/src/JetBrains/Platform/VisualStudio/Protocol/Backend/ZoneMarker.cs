/*
 * Marks the backend namespace's components as available only when the Rd framework zone is active;
 * that is the one zone this marker requires.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.TextControl;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend
{
  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<IRdFrameworkZone>
  {
  }
}
