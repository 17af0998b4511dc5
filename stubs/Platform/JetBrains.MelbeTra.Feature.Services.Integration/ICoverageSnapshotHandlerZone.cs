// Stand-in for the zone of the IDE's handler of coverage snapshots (opened from a file or handed over by a build server).
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.Integration
{
  public interface ICoverageSnapshotHandlerZone : IZone
  {
  }
}
