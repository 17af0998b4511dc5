using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.Profiler.Configuration;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  /// <summary>
  ///   Provides information about user choice.
  /// </summary>
  public interface IHistoryChoice
  {
    /// <summary>
    ///   Order index. Greater — newer.
    /// </summary>
    [UsedImplicitly]
    int Id { get; }

    /// <summary>
    ///   Timestamp of the last launch. Number of <see cref="DateUtil.TicksSinceStart"/>.
    /// </summary>
    [UsedImplicitly]
    long LastLaunch { get; }

    /// <summary>
    ///   Timestamp of the last editing or snapshoting. Number of <see cref="DateUtil.TicksSinceStart"/>.
    /// </summary>
    [UsedImplicitly]
    long LastEdit { get; }

    /// <summary>
    ///   Profiling configuration.
    /// </summary>
    [NotNull, UsedImplicitly]
    ProfileConfiguration Configuration { get; }

    /// <summary>
    ///   Recently loaded shapshots for this configuration.
    /// </summary>
    [NotNull, UsedImplicitly]
    [SuppressMessage("Design", "CA1819:Properties should not return arrays", Justification = "We need to show snapshots")]
    IRecentNode[] Recents { get; }
  }
}
