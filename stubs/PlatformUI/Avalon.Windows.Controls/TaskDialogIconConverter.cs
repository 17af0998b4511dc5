// Stand-in for the Avalon WPF controls' task dialog (a third-party control library that no registry serves): the
// conversion of a task dialog's icon to the image it shows (the icon itself here).
namespace Avalon.Windows.Controls
{
  public static class TaskDialogIconConverter
  {
    public static object ConvertFrom(TaskDialogIcon icon) => icon;
  }
}
