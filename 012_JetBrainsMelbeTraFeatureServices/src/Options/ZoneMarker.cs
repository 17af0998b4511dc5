/*
 * Marks the options namespace as requiring the interactive UI environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IUIInteractiveEnvZone>
  {
  }
}
