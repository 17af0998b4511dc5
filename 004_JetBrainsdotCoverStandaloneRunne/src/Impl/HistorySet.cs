/*
 * Carries the IHistorySet members without HistoryNode's Id, Title or Differences: a choice plus
 * the same five property sets. Instances of this type can fill HistoryNode.Differences.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class HistorySet : IHistorySet
  {
    public IHistoryChoice Choice { [UsedImplicitly] get; set; }
    public IHistoryPropertySet HostParameters { [UsedImplicitly] get; set; }
    public IHistoryPropertySet Argument { [UsedImplicitly] get; set; }
    public IHistoryPropertySet Info { [UsedImplicitly] get; set; }
    public IHistoryPropertySet CoreOptions { [UsedImplicitly] get; set; }
    public IHistoryPropertySet HostOptions { [UsedImplicitly] get; set; }
  }
}
