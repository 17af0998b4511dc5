// Stand-in for the platform's controller of how a tree view behaves (the host's tree view reads it): whether its root
// nodes may be collapsed.
namespace JetBrains.Application.UI.Controls.TreeView
{
  public class TreeViewController
  {
    public bool RootNodesCollapsable { get; set; } = true;
  }
}
