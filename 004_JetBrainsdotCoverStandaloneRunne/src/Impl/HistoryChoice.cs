/*
 * Mutable record of one history entry: an id, last-launch and last-edit values, an optional
 * profile configuration and a required array of recent nodes.
 */
namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  using JetBrains.Annotations;
  using JetBrains.Profiler.Configuration;

  internal sealed class HistoryChoice : IHistoryChoice
  {
    public int Id { get; set; }
    public long LastLaunch { get; set; }
    public long LastEdit { get; set; }
    [CanBeNull]
    public ProfileConfiguration Configuration { get; set; }

    [NotNull]
    public IRecentNode[] Recents { get; set; }
  }
}
