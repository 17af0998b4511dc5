using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotMemoryUnit.Server
{
  /// <summary>
  /// The zone of the dotMemory Unit server: the components of its assemblies load with it.
  /// </summary>
  public interface IDotMemoryUnitServerZone : IZone
  {
  }
}
