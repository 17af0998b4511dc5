/*
 * Registers the solution-folder grouping as a shell feature part. It matches only the
 * SolutionFolders id and supplies a single new ContainingSolutionFolderGrouping. Both members are
 * virtual, so a subclass can change the match or the groupings offered.
 */
using System.Collections.Generic;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  [ShellFeaturePart]
  public class SolutionFoldersGroupingProvider : IGraphGroupingProvider
  {
    public virtual bool IsApplicable(GroupingId id)
    {
      return id == ArchitectureGroupings.SolutionFolders;
    }

    public virtual ICollection<IGraphGrouping> GetGroupings()
    {
      return new IGraphGrouping[]
        {
          new ContainingSolutionFolderGrouping()
        };
    }
  }
}
