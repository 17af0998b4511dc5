/*
 * Finds, selects and dumps nodes of a DevExpress TreeList, matching nodes through a function that
 * turns a node into a string. DevExpressTreeViewHelper fixes that function to the node's trimmed
 * ToString. AnalyzeReferenceTreeViewHelper uses a variant that strips image markers and bars, and
 * it runs its selection inside the shell's reentrancy guard. The searches call ExpandAll as they
 * go, so they leave the searched subtrees expanded. Selecting a node clears the current selection,
 * focuses the node and then processes pending messages once.
 */
namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Windows.Automation;
  using System.Windows.Forms;
  using DevExpress.XtraTreeList;
  using DevExpress.XtraTreeList.Nodes;

  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.Threading;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.Automation;

  public abstract partial class DevExpressTreeViewHelperBase
  {
    /// <summary>
    /// Depth-first, pre-order search in which each child is compared before its own subtree, so the
    /// first match in that order wins. The start node itself is never compared, and the method
    /// returns null when nothing matches.
    /// </summary>
    public static TreeListNode FindNodeByName(TreeListNode node, string name, Func<TreeListNode, string> presentation)
    {
      node.ExpandAll();
      foreach (TreeListNode child in node.Nodes)
      {
        if (presentation(child) == name)
        {
          return child;
        }

        var deepChild = FindNodeByName(child, name, presentation);
        if (deepChild != null)
        {
          return deepChild;
        }
      }

      return null;
    }

    public static void SelectNodeByName(TreeList list, string name, Func<TreeListNode, string> presentation)
    {
      // Only descendants of each root are compared, because FindNodeByName skips the node it
      // starts from. The loop stops at the first root whose subtree has a match, and nothing is
      // selected if none has one.
      for (int i = 0; i < list.Nodes.Count; i++)
      {
        var node = list.Nodes[i];
        var selectedNode = FindNodeByName(node, name, presentation);
        if (selectedNode != null)
        {
          SelectNode(list, selectedNode);
          break;
        }
      }
    }

    protected static void SelectNode(TreeList list, [JetBrains.Annotations.NotNull] TreeListNode node)
    {
      // The selection is cleared before the add so that exactly one node ends up selected.
      list.Selection.Clear();
      list.Selection.Add(node);
      list.FocusedNode = node;
      JetDispatcher.PumpMessagesOnce();
    }

    public static string GetFocusedNode(TreeList list, Func<TreeListNode, string> presentation)
    {
      return presentation(list.FocusedNode);
    }

    public static IList<TreeListNode> EnumerateNodes(TreeList view)
    {
      return FindNodesByPartOfName(view, "");
    }

    /// <summary>
    /// Matching is a case-insensitive substring test made by upper-casing both sides, and it runs
    /// on raw ToString rather than on a presentation function. Unlike FindNodeByName, root nodes
    /// are included. Results come in pre-order: a root, then its descendants, then the next root.
    /// </summary>
    public static IList<TreeListNode> FindNodesByPartOfName(TreeList view, string name)
    {
      var results = new List<TreeListNode>();
      foreach (TreeListNode node in view.Nodes)
      {
        if (node.ToString().ToUpper().Contains(name.ToUpper()))
        {
          results.Add(node);
        }

        node.ExpandAll();
        // The results list is shared across the recursion and only ever appended to.
        FindNodesByPartOfName(name, ref results, node);
      }

      return results;
    }

    private static void FindNodesByPartOfName(string name, ref List<TreeListNode> results, TreeListNode rootNode)
    {
      foreach (TreeListNode node in rootNode.Nodes)
      {
        if (node.ToString().ToUpper().Contains(name.ToUpper()))
        {
          results.Add(node);
        }

        FindNodesByPartOfName(name, ref results, node);
      }
    }

    /// <summary>
    /// Each root goes to ParseNode with an empty prefix, and the outputs are joined in root order.
    /// visibleOnly and asyncTree are passed through unchanged.
    /// </summary>
    public static string DumpNodesRecursive(TreeList view, Func<TreeListNode, string> presentation, bool visibleOnly = false, bool asyncTree = false)
    {
      var result = new StringBuilder();
      for (int i = 0; i < view.Nodes.Count; i++)
      {
        var node = view.Nodes[i];
        result.Append(ParseNode(node, "", presentation, visibleOnly, asyncTree));
      }

      return result.ToString();
    }

    public static string DumpNodesRecursiveGuarded(TreeList view, Func<TreeListNode, string> presentation, bool visibleOnly = false, bool asyncTree = false)
    {
      var result = string.Empty;
      // result is read after Execute returns. It holds the dump only if the delegate has run by
      // then, and otherwise it stays string.Empty.
      Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.Execute(
        "GuardedExecute",
        () => { result = DumpNodesRecursive(view, presentation, visibleOnly, asyncTree); });
      return result;
    }

    public static TreeList GetTreeList(AutomationElement root)
    {
      // Walks every automation descendant and maps its native window handle to a WinForms control.
      // Control.FromHandle gives null for handles that belong to no control in this process, and
      // OfType drops those nulls. Returns the first TreeList found, or null.
      var x = root.Search(TreeScope.Descendants).All();
      return x.Select(obj => obj.Current.NativeWindowHandle)
        .Select(handle => Control.FromHandle(new System.IntPtr(handle)))
        .OfType<TreeList>().FirstOrDefault();
    }
  }

  public class DevExpressTreeViewHelper : DevExpressTreeViewHelperBase
  {
    public static TreeListNode FindNodeByName(TreeListNode node, string name)
    {
      return FindNodeByName(node, name, GetNodePresentationForDump);
    }

    public static void SelectNodeByName(TreeList list, string name)
    {
      SelectNodeByName(list, name, GetNodePresentationForDump);
    }

    public static string GetFocusedNode(TreeList list)
    {
      return GetFocusedNode(list, GetNodePresentationForDump);
    }

    public static string DumpNodesRecursive(TreeList view, bool visibleOnly = false, bool asyncTree = false)
    {
      return DumpNodesRecursive(view, GetNodePresentationForDump, visibleOnly, asyncTree);
    }

    public static string DumpNodesRecursiveGuarded(TreeList view, bool visibleOnly = false, bool asyncTree = false)
    {
      return DumpNodesRecursiveGuarded(view, GetNodePresentationForDump, visibleOnly, asyncTree);
    }

    /// <summary>
    /// The trimmed ToString is the presentation behind every wrapper in this class.
    /// </summary>
    private static string GetNodePresentationForDump(TreeListNode node)
    {
      return node.ToString().Trim();
    }
  }

  public class AnalyzeReferenceTreeViewHelper : DevExpressTreeViewHelper
  {
    /// <summary>
    /// Hides the inherited wrapper. It runs the base selection with this class's presentation
    /// inside the reentrancy guard.
    /// </summary>
    public static new void SelectNodeByName(TreeList list, string name)
    {
      Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.Execute(
        "GuardedExecute",
        () => { DevExpressTreeViewHelperBase.SelectNodeByName(list, name, GetNodePresentationForDump); });
    }

    public static void SelectNodeByPredicate(TreeList list, Func<string, bool> predicate)
    {
      Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.Execute(
        "GuardedExecute",
        () =>
          {
            // Single throws when no node matches or when more than one does.
            var node = EnumerateNodes(list).Single(n => predicate(GetNodePresentationForDump(n)));
            SelectNode(list, node);
          });
    }

    private static string GetNodePresentationForDump(TreeListNode node)
    {
      // Removes every "[IMG] " and every "|", then trims the ends. For example, "[IMG] Foo | Bar"
      // becomes "Foo  Bar" with two spaces in the middle. The FindNodeByName, GetFocusedNode and
      // dump methods inherited from DevExpressTreeViewHelper still use that class's presentation,
      // not this one.
      return new System.Text.RegularExpressions.Regex(@"\[IMG\] |\|").Replace(node.ToString(), string.Empty).Trim();
    }
  }
}
