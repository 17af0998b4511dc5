/*
 * Limits the types in this namespace to both the interactive UI and the WPF UI zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Updates
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IUIInteractiveEnvZone>, IRequire<IWpfUIEnvZone>;
}
