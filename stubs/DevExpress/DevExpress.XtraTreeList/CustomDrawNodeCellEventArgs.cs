// Stand-in for DevExpress's arguments of drawing a node's cell by hand (not served): the graphics, the cell's bounds and
// its node.
using System;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class CustomDrawNodeCellEventArgs : EventArgs
  {
    public CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node)
    {
      Graphics = graphics;
      Bounds = bounds;
      Node = node;
    }

    public Graphics Graphics { get; }

    public Rectangle Bounds { get; }

    public TreeListNode Node { get; }
  }
}
