namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  using System.Linq;
  using JetBrains.Application.Threading;
  using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
  using JetBrains.UI.Diagramming.API;
  using zaldaNia.Canvas.Input;
  using zaldaNia.Canvas.Model;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>The type diagram's tooltips, made by the popup helper.</summary>
  public partial class TypeDependenciesDiagramWrapper
  {
    /// <summary>Makes the tooltips of the diagram's types, project folders and dependencies.</summary>
    public PopupHelper PopupHelper { get; set; }

    /// <summary>A type, a project folder or a dependency shows the popup helper's content; an edge between collapsed groups
    /// shows the dependencies folded into it.</summary>
    protected override void QueryItemToolTip(object sender, ItemToolTipQuery<IModelItem> eventArgs)
    {
      if (eventArgs.Handled || PopupHelper == null || eventArgs.Item == null)
        return;
      using (ReadLockCookie.Create())
      {
        var element = eventArgs.Item.Tag as IDiagramGraphElement;
        if (element != null)
        {
          // The helper has content for types, project folders and dependencies (no other group's or edge's).
          if (!(element is ITypeElementNode || element is ProjectFolderGroupNode || (element as ITypesRelationEdge)?.Dependency != null))
            return;
          eventArgs.ToolTip = PopupHelper.GetToolTipContent(element, Lifetime);
        }
        else if (eventArgs.Item is IEdge dummyEdge && myCurrentFoldingGraph.Graph.Contains(dummyEdge))
        {
          var relations = myCurrentFoldingGraph.GetMasterEdges(dummyEdge).Select(edge => edge.Tag).OfType<ITypesRelationEdge>()
            .Where(relation => relation.Dependency != null).ToList();
          if (relations.Count == 0)
            return;
          eventArgs.ToolTip = PopupHelper.GetDummyEdgeToolTipContent(relations, Lifetime,
            dummyEdge.GetSourceNode().Tag as IDiagramGraphNode, dummyEdge.GetTargetNode().Tag as IDiagramGraphNode);
        }
        eventArgs.Handled = eventArgs.ToolTip != null;
      }
    }
  }
}
