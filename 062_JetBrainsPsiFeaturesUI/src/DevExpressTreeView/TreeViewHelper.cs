/*
 * Static helpers that search and dump a DevExpress tree list by node text. Exact-name search
 * returns the first depth-first match below a node; partial-name search gathers every
 * case-insensitive match, roots included, into one list. Dumping writes one line per node,
 * prefixed by one dash per depth level, optionally skipping hidden nodes and, for asynchronous
 * trees, waiting and pumping messages around each expansion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.Threading;
using JetBrains.Threading;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class TreeViewHelper
  {
    [CanBeNull]
    public static TreeListNode FindNodeByName([NotNull] TreeListNode node, [NotNull] string name)
    {
      // Only children are compared, never the starting node itself; because the search is
      // depth-first, a matching grandchild under an earlier child wins over a later sibling.
      node.ExpandAll();
      foreach (TreeListNode childNode in node.Nodes)
      {
        if (childNode.ToString() == name)
          return childNode;
        
        var nodeFound = FindNodeByName(childNode, name);
        if (nodeFound != null)
          return nodeFound;
      }
      return null;
    }

    public static IList<TreeListNode> FindNodesByPartOfName(TreeModelView view, string name)
    {
      var results = new List<TreeListNode>();
      foreach (TreeListNode node in view.Nodes)
      {
        // Both sides are upper-cased, so "tree" matches "MyTreeNode"; an empty name matches every
        // node.
        if (node.ToString().ToUpper().Contains(name.ToUpper()))
          results.Add(node);

        node.ExpandAll();
        // The helper only adds to results, so matches from all roots build up in one list in
        // pre-order.
        FindNodesByPartOfName(name, ref results, node);
      }
      return results;
    }

    private static void FindNodesByPartOfName(string name, ref List<TreeListNode> results, TreeListNode rootNode)
    {
      foreach (TreeListNode childNode in rootNode.Nodes)
      {
        if (childNode.ToString().ToUpper().Contains(name.ToUpper()))
          results.Add(childNode);

        FindNodesByPartOfName(name, ref results, childNode);
      }
    }

    public static string ParseNode([NotNull] TreeListNode node, string prefix, bool visibleOnly = false, bool asyncTree = false)
    {
      var nodeData = new StringBuilder();
      
      // Wait until the analyzing is done before expanding all nodes
      if (asyncTree)
        JetDispatcher.Run(() => node.ToString().Contains("Analyzing..."), TimeSpan.FromSeconds(10), true);

      // With visibleOnly set, a hidden node's line is skipped, but its children are still visited
      // and may still be written.
      if (!visibleOnly || node.Visible)
      {
        // With prefix "--", a node Foo gives "-- Foo"; a root, whose prefix is empty, gives "
        // Foo".
        nodeData.Append(prefix + " " + node + Environment.NewLine);
      }

      if (asyncTree)
      {
        JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.Execute("GuardedExecute", () =>
        {
          node.ExpandAll();
        });

        JetDispatcher.PumpMessagesOnce();
      }
      else
        node.ExpandAll();

      foreach (TreeListNode childNode in node.Nodes)
      {
        nodeData.Append(ParseNode(childNode, prefix + "-", visibleOnly, asyncTree));
      }

      return nodeData.ToString();
    }

    public static string DumpNodesRecursive([NotNull] TreeModelView view, bool visibleOnly = false, bool asyncTree = false)
    {
      var results = new StringBuilder();

      for (int i = 0; i < view.Nodes.Count; i++)
      {
        TreeListNode rootNode = view.Nodes[i];
        results.Append(ParseNode(rootNode, "", visibleOnly, asyncTree));
      }
      return results.ToString();
    }
  }
}
