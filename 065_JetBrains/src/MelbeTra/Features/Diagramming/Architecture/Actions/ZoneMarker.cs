/*
 * Assigns this namespace to IUIInteractiveEnvZone through the ZoneMarker attribute.
 */
using JetBrains.Application.BuildScript.Application.Zones;


namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [ZoneMarker(new[] { typeof(IUIInteractiveEnvZone) })]
  public class ZoneMarker
  {
  }
}
