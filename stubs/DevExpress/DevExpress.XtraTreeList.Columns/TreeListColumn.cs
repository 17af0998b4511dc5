// Stand-in for DevExpress's column of a tree list (not served): which column of a row an anchor or a cell is in.
namespace DevExpress.XtraTreeList.Columns
{
  public class TreeListColumn
  {
  }
}
