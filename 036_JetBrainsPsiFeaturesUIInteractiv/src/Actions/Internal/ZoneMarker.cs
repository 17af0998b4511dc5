/*
 * Marks this namespace's components as requiring IInternalVisibilityZone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions.Internal
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {
  }
}
