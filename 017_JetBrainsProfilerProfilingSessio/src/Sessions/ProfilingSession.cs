/*
 * An immutable pair of one session's profile configuration and session folder; the constructor
 * rejects null for either with ArgumentNullException. CurrentSessionTracker creates one for each
 * StartNewSession call.
 */
using JetBrains.Annotations;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class ProfilingSession : IProfilingSession
  {
    public ProfilingSession([NotNull] ProfileConfiguration configuration, [NotNull] FileSystemPath sessionFolder)
    {
      Configuration = configuration ?? throw new System.ArgumentNullException(nameof(configuration));
      SessionFolder = sessionFolder ?? throw new System.ArgumentNullException(nameof(sessionFolder));
    }

    public FileSystemPath SessionFolder { get; }

    public ProfileConfiguration Configuration { get; }
  }
}
