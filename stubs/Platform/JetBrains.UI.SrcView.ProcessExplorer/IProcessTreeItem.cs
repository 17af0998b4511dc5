// Stand-in for the platform's item of a process in the process explorer's tree.
namespace JetBrains.UI.SrcView.ProcessExplorer
{
  public interface IProcessTreeItem
  {
    /// <summary>The process that the item shows.</summary>
    ProcessTreeItemData Data { get; }
  }
}
