// Stand-in for DevExpress's layout of a tree list's row (not served): where its data is and the look it is painted in.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
  public class RowInfo
  {
    public RowInfo(TreeListNode node, Rectangle dataBounds, AppearanceObject paintAppearance)
    {
      Node = node;
      DataBounds = dataBounds;
      PaintAppearance = paintAppearance;
    }

    public TreeListNode Node { get; }

    public Rectangle DataBounds { get; }

    public AppearanceObject PaintAppearance { get; }
  }
}
