/*
 * Requires the interactive UI environment zone for components in this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Diagramming.Actions
{
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class ZoneMarker
  {
  }
}
