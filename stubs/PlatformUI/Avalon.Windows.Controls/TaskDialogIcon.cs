// Stand-in for the Avalon WPF controls' task dialog (a third-party control library that no registry serves): the icons
// a task dialog shows.
namespace Avalon.Windows.Controls
{
  public enum TaskDialogIcon
  {
    None,
    Information,
    Warning,
    Error
  }
}
