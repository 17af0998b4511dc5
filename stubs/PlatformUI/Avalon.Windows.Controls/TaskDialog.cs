// Stand-in for the Avalon WPF controls' task dialog (a third-party control library that no registry serves, not
// rebuilt): its texts, icon, command links and footer; shown here it closes at once with no button chosen.
using System.Collections.Generic;

namespace Avalon.Windows.Controls
{
  public class TaskDialog
  {
    public object MainIcon { get; set; }
    public bool AllowDialogCancellation { get; set; }
    public string Title { get; set; }
    public string Header { get; set; }
    public string Content { get; set; }
    public IList<TaskDialogButtonData> CommandLinks { get; } = new List<TaskDialogButtonData>();
    public object Footer { get; set; }
    public bool ShowFooter { get; set; }
    public System.IntPtr Win32Owner { get; set; }
    public TaskDialogResult Result { get; } = new TaskDialogResult();

    public void Show()
    {
    }
  }
}
