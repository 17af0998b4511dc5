/*
 * Marks this namespace's components as requiring the WPF UI environment zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IWpfUIEnvZone>
  {
  }
}
