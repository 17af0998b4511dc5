/*
 * Groupings find the parent group node of an element within a graph, and providers test a grouping
 * id and supply groupings.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Diagramming.API;

namespace JetBrains.Diagramming.DiagramsAPI.GraphGrouping
{
  public interface IGraphGrouping 
  {
    IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph);
  }


  public interface IGraphGroupingProvider 
  {
    bool IsApplicable(GroupingId id);

    ICollection<IGraphGrouping> GetGroupings();
  }
}
