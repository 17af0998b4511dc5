/*
 * Marks this namespace as requiring the WPF UI environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProcessExplorer
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IWpfUIEnvZone>
  {
  }
}
