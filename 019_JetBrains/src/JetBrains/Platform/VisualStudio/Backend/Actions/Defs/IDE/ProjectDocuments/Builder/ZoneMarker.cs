/*
 * Limits the types in this namespace to the ISinceClr4HostZone zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProjectDocuments.Builder
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ISinceClr4HostZone>;
}
