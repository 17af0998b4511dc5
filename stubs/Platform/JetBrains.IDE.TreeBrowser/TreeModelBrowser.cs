// Stand-in for the platform's data keys of a tree model browser: the model nodes selected, or the one node; the browser's
// descriptor, its panel's actions, the list of results it is, and what presents its nodes' cells.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.TreeModels;

namespace JetBrains.IDE.TreeBrowser
{
  public static class TreeModelBrowser
  {
    public static readonly DataConstant<TreeModelNode> TREE_MODEL_NODE = new DataConstant<TreeModelNode>("TREE_MODEL_NODE");

    public static readonly DataConstant<IList<TreeModelNode>> TREE_MODEL_NODES = new DataConstant<IList<TreeModelNode>>("TREE_MODEL_NODES");

    public static readonly DataConstant<TreeModelBrowserDescriptorBase> TREE_MODEL_DESCRIPTOR =
      new DataConstant<TreeModelBrowserDescriptorBase>("TREE_MODEL_DESCRIPTOR");

    public static readonly DataConstant<ITreePanelActions> TREE_ACTIONS = new DataConstant<ITreePanelActions>("TREE_ACTIONS");

    public static readonly DataConstant<JetBrains.Application.ResultList.IResultListHandler> NAVIGATE_OCCURRENCE_PROVIDER =
      new DataConstant<JetBrains.Application.ResultList.IResultListHandler>("NAVIGATE_OCCURRENCE_PROVIDER");

    public static readonly DataConstant<ITreeViewCellPresentationsProvider> TREE_VIEW_CELL_PRESENTATIONS_PROVIDER =
      new DataConstant<ITreeViewCellPresentationsProvider>("TREE_VIEW_CELL_PRESENTATIONS_PROVIDER");
  }
}
