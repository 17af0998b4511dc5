// Stand-in for the platform's data keys of a tree browser: the descriptor of the browser an action runs in, and the
// nodes selected in it.
using JetBrains.Application.DataContext;
using JetBrains.IDE.TreeBrowser;

namespace JetBrains.Application.UI.TreeBrowser
{
  public static class TreeModelBrowser
  {
    /// <summary>The list of results that the navigation to the next or previous occurrence goes through.</summary>
    public static readonly DataConstant<JetBrains.Application.ResultList.IResultListHandler> NAVIGATE_OCCURRENCE_PROVIDER =
      new DataConstant<JetBrains.Application.ResultList.IResultListHandler>("NAVIGATE_OCCURRENCE_PROVIDER");

    public static readonly DataConstant<TreeModelBrowserDescriptorBase> TREE_MODEL_DESCRIPTOR =
      new DataConstant<TreeModelBrowserDescriptorBase>("TREE_MODEL_DESCRIPTOR");

    public static readonly DataConstant<System.Collections.Generic.IList<JetBrains.Application.UI.TreeModels.TreeModelNode>> TREE_MODEL_NODES =
      new DataConstant<System.Collections.Generic.IList<JetBrains.Application.UI.TreeModels.TreeModelNode>>("TREE_MODEL_NODES");
  }
}
