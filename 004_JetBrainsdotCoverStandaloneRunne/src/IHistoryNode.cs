/*
 * A history set that also carries an order Id, a title and further sets.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IHistoryNode: IHistorySet
  {
    [UsedImplicitly]
    int Id { get; }

    [NotNull, UsedImplicitly]
    IHistoryProperty Title { get; }

    [NotNull, UsedImplicitly]
    IHistorySet[] Differences { get; }
  }
}
