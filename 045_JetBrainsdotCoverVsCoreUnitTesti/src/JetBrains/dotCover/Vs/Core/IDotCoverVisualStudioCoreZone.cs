using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Vs.Core
{
  /// <summary>
  /// The zone of the coverage tool's core inside Visual Studio, which this part's components require.
  /// </summary>
  [ZoneDefinition]
  public interface IDotCoverVisualStudioCoreZone : IZone
  {
  }
}
