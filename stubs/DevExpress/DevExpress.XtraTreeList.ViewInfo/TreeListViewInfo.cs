// Stand-in for DevExpress's layout of a tree list (not served): the layout of its rows.
namespace DevExpress.XtraTreeList.ViewInfo
{
  public class TreeListViewInfo
  {
    public TreeListViewInfo(TreeList treeList)
    {
      RowsInfo = new RowsInfo(treeList);
    }

    public RowsInfo RowsInfo { get; }
  }
}
