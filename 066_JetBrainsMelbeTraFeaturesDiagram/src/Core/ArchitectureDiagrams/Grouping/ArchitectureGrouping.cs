/*
 * Pairs a named tree-model grouping of occurrences, built by the base class from the given group
 * providers, with a GroupingId so callers can identify which grouping this is.
 */
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.TreeModels;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  public class ArchitectureGrouping : TreeModelGrouping<IOccurrence>
  {
    private readonly GroupingId myGroupingId;


    public ArchitectureGrouping(string name, GroupingId groupingId, params ITreeGroupProvider<IOccurrence>[] groups)
      : base(name, groups)
    {
      myGroupingId = groupingId;
    }

    public GroupingId GroupingId
    {
      get { return myGroupingId; }
    }

  }
}
