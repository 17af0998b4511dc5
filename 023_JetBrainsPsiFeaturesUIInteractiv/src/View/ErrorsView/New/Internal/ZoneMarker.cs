/*
 * Makes this namespace require the internal visibility zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {
  }
}
