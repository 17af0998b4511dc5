/*
 * Zone activator that requires IVisualStudioProtocolEnvZone and activates IRdFrameworkZone.
 * ActivatorEnabled returns true unconditionally, so activation does not depend on any runtime
 * check.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Diagnostics;
using JetBrains.Platform.RdFramework;

namespace Platform.VisualStudio.Protocol.Zones
{
  [ZoneActivator]
  [ZoneMarker]
  public class VisualStudioProtocolActivator : IActivate<IRdFrameworkZone>, IRequire<IVisualStudioProtocolEnvZone>
  {
    bool IActivate<IRdFrameworkZone>.ActivatorEnabled()
    {
      return true;
    }
  }
}
