namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  using System;
  using System.Text;
  using DevExpress.XtraTreeList.Nodes;
  using JetBrains.Threading;
  using JetBrains.Application.Threading;

  public abstract partial class DevExpressTreeViewHelperBase
  {
    /// <summary>
    /// One line a node, its presentation after a prefix of one "-" a level below the roots, then its children expanded;
    /// an async tree's node is waited for while it is still analyzing, and expanded under the reentrancy guard.
    /// </summary>
    private static string ParseNode(TreeListNode node, string prefix, Func<TreeListNode, string> presentation, bool visibleOnly, bool asyncTree)
    {
      var nodeData = new StringBuilder();
      if (asyncTree)
        JetDispatcher.Run(() => presentation(node).Contains("Analyzing..."), TimeSpan.FromSeconds(10), true);

      if (!visibleOnly || node.Visible)
        nodeData.Append(prefix + " " + presentation(node) + Environment.NewLine);

      if (asyncTree)
      {
        JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.Execute("GuardedExecute", () => node.ExpandAll());
        JetDispatcher.PumpMessagesOnce();
      }
      else
        node.ExpandAll();

      foreach (TreeListNode childNode in node.Nodes)
        nodeData.Append(ParseNode(childNode, prefix + "-", presentation, visibleOnly, asyncTree));

      return nodeData.ToString();
    }
  }
}
