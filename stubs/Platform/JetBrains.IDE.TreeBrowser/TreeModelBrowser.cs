// Stand-in for the platform's data keys of a tree model browser: the model nodes selected, or the one node.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.TreeModels;

namespace JetBrains.IDE.TreeBrowser
{
  public static class TreeModelBrowser
  {
    public static readonly DataConstant<TreeModelNode> TREE_MODEL_NODE = new DataConstant<TreeModelNode>("TREE_MODEL_NODE");

    public static readonly DataConstant<IList<TreeModelNode>> TREE_MODEL_NODES = new DataConstant<IList<TreeModelNode>>("TREE_MODEL_NODES");
  }
}
