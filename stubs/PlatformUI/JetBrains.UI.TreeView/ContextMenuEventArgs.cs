// Stand-in for the platform's arguments of a request for a tree view's context menu: by the mouse (at its place in the
// view) or by the keyboard.
using System;
using System.Drawing;

namespace JetBrains.UI.TreeView
{
  public class ContextMenuEventArgs : EventArgs
  {
    public ContextMenuEventArgs(bool mouseEvent, Point location)
    {
      MouseEvent = mouseEvent;
      Location = location;
    }

    public bool MouseEvent { get; }

    /// <summary>Where the mouse was, in the view.</summary>
    public Point Location { get; }
  }
}
