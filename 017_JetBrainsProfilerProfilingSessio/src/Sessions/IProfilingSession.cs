using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// One profiling session: what it profiles and the folder its snapshots are first saved to.
  /// </summary>
  public interface IProfilingSession
  {
    FileSystemPath SessionFolder { get; }

    ProfileConfiguration Configuration { get; }
  }
}
