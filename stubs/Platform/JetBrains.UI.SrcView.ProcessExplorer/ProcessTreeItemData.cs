// Stand-in for the platform's data of a process that an item of the process explorer's tree shows.
namespace JetBrains.UI.SrcView.ProcessExplorer
{
  public class ProcessTreeItemData
  {
    public ProcessTreeItemData(int processId) => ProcessId = processId;

    public int ProcessId { get; }
  }
}
