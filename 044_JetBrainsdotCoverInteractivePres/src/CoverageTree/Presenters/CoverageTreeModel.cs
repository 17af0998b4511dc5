using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.TreeModels;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface.ExtensionPoints;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters
{
  /// <summary>
  /// The tree model of a snapshot's coverage tree: a node for each coverage node of the structure, in its order, whose
  /// value holds the node's cell in each column. A node's cells are made from its information and the details that each
  /// details provider gives it (the providers give the details of a node's children in the children's order). The nodes
  /// are made again on each update.
  /// </summary>
  public class CoverageTreeModel : TreeModel
  {
    private readonly ICoverageTreeStructureProvider myStructureProvider;
    private readonly IList<ICoverageTreeModelNodeDetailsProvider> myDetailsProviders;
    private readonly IList<ICoverageTreeColumnPresenter> myColumnPresenters;
    private List<TreeModelNode> myRoots;

    public CoverageTreeModel(ICoverageTreeStructureProvider structureProvider, IEnumerable<ICoverageTreeModelNodeDetailsProvider> detailsProviders,
      IEnumerable<ICoverageTreeColumnPresenter> columnPresenters)
    {
      myStructureProvider = structureProvider;
      myDetailsProviders = detailsProviders.ToList();
      myColumnPresenters = columnPresenters.ToList();
    }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => myRoots ?? (myRoots = MakeNodes(null, null));

    /// <summary>Makes the nodes again, from the structure as it is now.</summary>
    public void Update() => myRoots = MakeNodes(null, null);

    private List<TreeModelNode> MakeNodes(TreeModelNode parent, CoverageNodeId parentId)
    {
      var children = myStructureProvider.GetChildren(parentId);
      var details = myDetailsProviders
        .Select(provider => (parentId == null ? provider.GetRootDetails() as IEnumerable : provider.GetChildDetails(parentId))?.Cast<object>().ToList())
        .ToList();
      var nodes = new List<TreeModelNode>();
      for (var i = 0; i < children.Count; i++)
      {
        var child = children[i];
        var childDetails = details.Select(list => list != null && i < list.Count ? list[i] : null).ToList();
        var cells = myColumnPresenters.ToDictionary(column => column.Name, column => column.CreateCellData(child, childDetails));
        var node = new TreeModelNode(parent, new CoverageTreeModelNodeData(child.Id, cells));
        foreach (var grandChild in MakeNodes(node, child.Id))
          node.Children.Add(grandChild);
        nodes.Add(node);
      }
      return nodes;
    }
  }
}
