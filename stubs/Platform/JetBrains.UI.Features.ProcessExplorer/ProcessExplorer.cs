// Stand-in for the platform's process explorer (a tool window of the running processes' tree): the component whose
// presence tells that the explorer is open, and the data of the processes selected in its tree.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.UI.SrcView.ProcessExplorer;

namespace JetBrains.UI.Features.ProcessExplorer
{
  public class ProcessExplorer
  {
    /// <summary>The items of the processes selected in the explorer's tree.</summary>
    public static readonly DataConstant<IList<IProcessTreeItem>> ProcessTreeSelectedItems =
      new DataConstant<IList<IProcessTreeItem>>("ProcessExplorer.ProcessTreeSelectedItems");
  }
}
