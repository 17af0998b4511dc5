/*
 * Pairs a tree-model grouping of occurrences, built from group providers under a display name,
 * with a GroupingId that it exposes read-only.
 */
using JetBrains.Application.UI.TreeModels;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  public class ArchitectureGrouping : TreeModelGrouping<IOccurrence>
  {
    readonly GroupingId myGroupingId;

    /// <summary>
    /// The providers go to the base class in the order given; the id is only stored.
    /// </summary>
    public ArchitectureGrouping(string name, GroupingId groupingId, params ITreeGroupProvider<IOccurrence>[] groups)
      : base(name, groups)
    {
      myGroupingId = groupingId;
    }

    public GroupingId GroupingId { get { return myGroupingId; } }
  }
}
