using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.Ide.Core
{
  /// <summary>
  /// The zone of the coverage tool's unit testing support in the IDE.
  /// </summary>
  [ZoneDefinition]
  public interface IDotCoverUnitTestingZone : IZone
  {
  }
}
