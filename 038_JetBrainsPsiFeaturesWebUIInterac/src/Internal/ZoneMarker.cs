/*
 * Components in this namespace require both the internal visibility zone and the daemon zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>, IRequire<DaemonZone> { }
}
