/*
 * Holds one history entry's data: an Id, a Title property, a choice, five named property sets and
 * a Differences array of further sets. The getters are marked as used implicitly, so inspections
 * do not report them as unused.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class HistoryNode : IHistoryNode, IHistorySet
  {
    public int Id { [UsedImplicitly] get; set; }

    public IHistoryProperty Title { [UsedImplicitly] get; set; }
    public IHistoryChoice Choice { [UsedImplicitly] get; set; }
    /// <summary>
    /// The elements are typed as IHistorySet, so they may be HistorySet instances or other
    /// HistoryNode instances.
    /// </summary>
    public IHistorySet[] Differences { [UsedImplicitly] get; set; }
    public IHistoryPropertySet HostParameters { [UsedImplicitly] get; set; }
    public IHistoryPropertySet Argument { [UsedImplicitly] get; set; }
    public IHistoryPropertySet Info { [UsedImplicitly] get; set; }
    public IHistoryPropertySet CoreOptions { [UsedImplicitly] get; set; }
    public IHistoryPropertySet HostOptions { [UsedImplicitly] get; set; }
  }
}
