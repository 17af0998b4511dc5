using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Interactive.Presentation
{
  /// <summary>
  /// The zone of the coverage tool's interactive user interface, which the presentation's
  /// components require.
  /// </summary>
  [ZoneDefinition]
  public interface IDotCoverInteractiveUIZone : IZone
  {
  }
}
