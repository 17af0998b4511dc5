/*
 * A shell component that registers two data rules deriving a single tree node from the plural node
 * data. Each yields the element only when exactly one node is present.
 */
using System.Collections.Generic;
using JetBrains.Ide.TreeBrowser;
using JetBrains.UI.TreeView;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Annotations;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Util;
using JetBrains.UI;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.TreeModels;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  [ShellComponent]
  internal class TreeModelBrowserRules
  {
    /// <summary>
    /// Both registrations are tied to the given lifetime.
    /// </summary>
    public TreeModelBrowserRules(Lifetime lifetime, IActionManager actionManager)
    {
      actionManager.DataContexts.RegisterDataRule(lifetime, "TreeModelViewNodeFromNodes", TreeModelBrowserX.TREE_MODEL_VIEW_NODE,
                                                  context =>
                                                      {
                                                        IList<TreeModelViewNode> list = context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODES);
                                                        // Yields null for a missing list, an empty list or a
                                                        // multi-node list. Example: two selected view nodes
                                                        // give null, and one gives that node.
                                                        return list != null && list.Count == 1 ? list[0] : null;
                                                      });
      actionManager.DataContexts.RegisterDataRule(lifetime, "TreeModelNodeFromNodes", TreeModelBrowser.TREE_MODEL_NODE,
                                                  context =>
                                                      {
                                                        var viewNodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
                                                        // The same single-element rule applied to model
                                                        // nodes, such as those that TreeModelBrowserPanel
                                                        // maps from its view nodes.
                                                        return viewNodes != null && viewNodes.Count == 1 ? viewNodes[0] : null;
                                                      });
    }
  }
}
