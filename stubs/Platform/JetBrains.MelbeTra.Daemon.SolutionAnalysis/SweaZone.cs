// Stand-in for the zone of the solution-wide analysis.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis
{
  public interface SweaZone : IZone
  {
  }
}
