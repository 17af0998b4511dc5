/*
 * Ties this namespace to DiagramsFeatureZone, which is defined here and itself requires the
 * diagramming, PSI features and navigation zones.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Diagramming;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<DiagramsFeatureZone>
  {
  }

  [ZoneDefinition]
  public class DiagramsFeatureZone : IZone, IRequire<DiagrammingZone>, IRequire<PsiFeaturesImplZone>, IRequire<NavigationZone>
  {
  }
}
