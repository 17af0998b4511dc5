/*
 * Requires both the solution-wide analysis zone and the WPF UI zone for this namespace.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<SweaZone>, IRequire<IWpfUIEnvZone>
  {
  }
}
