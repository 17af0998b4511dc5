/*
 * Supplies the grouping used when no grouping is chosen; it places no element in any group.
 */
using System.Collections.Generic;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [ShellFeaturePart]
  public class NoneGroupingProvider : IGraphGroupingProvider
  {
    public bool IsApplicable(GroupingId id)
    {
      return id == ArchitectureGroupings.None;
    }

    public ICollection<IGraphGrouping> GetGroupings()
    {
      return new[]
             {
               new NullGrouping()
             };
    }

    private class NullGrouping : IGraphGrouping
    {
      public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
      {
        // Returning null for every element leaves the whole graph flat, with no group nodes
        // created.
        return null;
      }
    }
  }
}
