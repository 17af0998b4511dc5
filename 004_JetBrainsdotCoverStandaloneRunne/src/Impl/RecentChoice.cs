/*
 * Links a recent entry's Id and last-open value to a snapshot file path and the profiling
 * configuration used.
 */
using JetBrains.Annotations;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class RecentChoice : IRecentChoice
  {
    public int Id { [UsedImplicitly] get; set; }
    public long LastOpen { [UsedImplicitly] get; set; }
    public FileSystemPath SnapShot { [UsedImplicitly] get; set; }    
    public ProfileConfiguration Configuration { get; set; }
  }
}
