// Stand-in for the platform's arguments of a request for a WPF tree list view's context menu: where, in the view.
using System.Windows;

namespace JetBrains.UI.Avalon.TreeListView
{
  public class ContextMenuRequestArgs : System.EventArgs
  {
    public ContextMenuRequestArgs(Point locationRelativeToSender)
    {
      LocationRelativeToSender = locationRelativeToSender;
    }

    public Point LocationRelativeToSender { get; }
  }
}
