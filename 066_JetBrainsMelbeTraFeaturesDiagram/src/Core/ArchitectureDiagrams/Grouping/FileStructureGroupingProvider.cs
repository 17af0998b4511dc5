/*
 * Registers the file-structure grouping as a shell feature part. It reports itself applicable only
 * to the FileStructure grouping id and then supplies a single new FileStructureGrouping.
 */
using System.Collections.Generic;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping
{
  [ShellFeaturePart]
  public class FileStructureGroupingProvider : IGraphGroupingProvider
  {
    public bool IsApplicable(GroupingId id)
    {
      return id == ArchitectureGroupings.FileStructure;
    }

    public ICollection<IGraphGrouping> GetGroupings()
    {
      return new IGraphGrouping[]
        {
          new FileStructureGrouping()
        };
    }
  }
}
