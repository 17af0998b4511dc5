using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Zones
{
  /// <summary>
  /// Zone of the mode in which the backend runs out of the IDE's process.
  /// </summary>
  public interface IMelbeTraOOPModeZone : IZone
  {
  }
}
