// Stand-in for the platform's controller of how a tree view behaves (the host's tree view reads it): whether its root
// nodes may be collapsed, whether its actions are guarded, which nodes it expands first and which match a search (by
// default: not guarded, none).
namespace JetBrains.Application.UI.Controls.TreeView
{
  public class TreeViewController : JetBrains.UI.TreeView.ITreeViewController
  {
    public bool RootNodesCollapsable { get; set; } = true;

    /// <summary>Whether the view's actions run under the reentrancy guard.</summary>
    public virtual bool GuardActions => false;

    /// <summary>Whether the node is expanded when the view shows it first.</summary>
    public virtual bool ExpandNodeInitially(JetBrains.Application.UI.TreeModels.TreeModelNode modelNode) => false;

    /// <summary>Whether the node matches the text typed to search the view.</summary>
    public virtual bool QuickSearchMatches(JetBrains.Application.UI.TreeModels.TreeModelNode modelNode, string quickSearchText) => false;
  }
}
