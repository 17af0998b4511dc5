// Stand-in for the platform diagramming API's group node: a node that holds other elements, at a level of the grouping.
using System.Collections.Generic;

namespace JetBrains.UI.Diagramming.API
{
  public interface IDiagramGroupNode : IDiagramGraphNode
  {
    ICollection<IDiagramGraphElement> NestedElements { get; }

    /// <summary>1 for a group of the graph's nodes, one more for each grouping level above.</summary>
    int Level { get; set; }
  }
}
