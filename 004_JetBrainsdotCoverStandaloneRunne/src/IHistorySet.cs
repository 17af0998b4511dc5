/*
 * Bundles a choice, which may be null, with five property groups that are each annotated never
 * null: host parameters, argument, info, core options and host options.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IHistorySet
  {
    [CanBeNull, UsedImplicitly]
    IHistoryChoice Choice { get; }

    [NotNull, UsedImplicitly]
    IHistoryPropertySet HostParameters { get; }

    [NotNull, UsedImplicitly]
    IHistoryPropertySet Argument { get; }

    [NotNull, UsedImplicitly]
    IHistoryPropertySet Info { get; }

    [NotNull, UsedImplicitly]
    IHistoryPropertySet CoreOptions { get; }

    [NotNull, UsedImplicitly]
    IHistoryPropertySet HostOptions { get; }
  }
}
