using JetBrains.Annotations;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  /// <summary>
  ///   Provides information about user choice.
  /// </summary>
  public interface IRecentChoice
  {
    /// <summary>
    ///   Order index. Greater — newer.
    /// </summary>
    [UsedImplicitly]
    int Id { get; }

    /// <summary>
    ///   Timestamp of the last open. Number of <see cref="DateUtil.TicksSinceStart"/>.
    /// </summary>
    [UsedImplicitly]
    long LastOpen { get; }

    /// <summary>
    ///   Snapshot filepath.
    /// </summary>
    [NotNull, UsedImplicitly]
    FileSystemPath SnapShot { get; }

    /// <summary>
    ///   Loaded after open configuration, or a new one
    /// </summary>
    [CanBeNull]
    ProfileConfiguration Configuration { get; }
  }
}
