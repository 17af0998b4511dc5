/*
 * Limits the types in this namespace to the IRdActionsBackendZone zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.RdFramework.Actions.Backend;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IRdActionsBackendZone>;
}
