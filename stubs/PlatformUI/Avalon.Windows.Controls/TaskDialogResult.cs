// Stand-in for the Avalon WPF controls' task dialog (a third-party control library that no registry serves): the button
// that closed a task dialog (none when it was not shown).
namespace Avalon.Windows.Controls
{
  public class TaskDialogResult
  {
    public TaskDialogButtonData ButtonData { get; set; }
  }
}
