// Stand-in for DevExpress's options of a tree list's column (not served).
namespace DevExpress.XtraTreeList.Columns
{
  public class TreeListOptionsColumn
  {
    public bool ReadOnly { get; set; }

    public bool AllowFocus { get; set; } = true;

    public bool AllowSize { get; set; } = true;
  }
}
