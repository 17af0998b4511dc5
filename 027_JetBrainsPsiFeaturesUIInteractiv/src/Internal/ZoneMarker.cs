/*
 * Loads these features only when the internal-visibility and daemon zones are active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>, IRequire<DaemonZone>
  {
  }
}
