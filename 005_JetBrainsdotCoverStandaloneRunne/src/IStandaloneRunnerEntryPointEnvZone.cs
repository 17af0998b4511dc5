using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.StandaloneRunner
{
  /// <summary>
  /// The environment zone that the standalone runner's start names to its host: the standalone shell's user interface.
  /// </summary>
  [ZoneDefinition]
  public interface IStandaloneRunnerEntryPointEnvZone : IStandaloneUIEnvZone
  {
  }
}
