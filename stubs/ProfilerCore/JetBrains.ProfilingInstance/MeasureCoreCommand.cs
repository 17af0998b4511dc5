// Stand-in for the profiler's commands to the cores of a session: stop measuring (which saves the snapshots), and exit
// (which detaches from the processes).
namespace JetBrains.ProfilingInstance
{
  public enum MeasureCoreCommand
  {
    StopMeasure,
    ExitCore
  }
}
