namespace JetBrains.MelbeTra.Features.Diagramming
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Diagramming;
  using JetBrains.MelbeTra.Feature.Services.Navigation;
  using JetBrains.MelbeTra.Resources.Shell;

  /// <summary>  The diagrams feature zone. </summary> 
  [ZoneDefinition]
  public class DiagramsFeatureZone : IZone, IRequire<DiagrammingZone>, IRequire<PsiFeaturesImplZone>, IRequire<NavigationZone>
  {
  }

  /// <summary>The diagrams feature zone marker reqs.</summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<DiagramsFeatureZone>
  {
  }
}
