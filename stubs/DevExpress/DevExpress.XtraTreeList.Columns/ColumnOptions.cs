// Stand-in for DevExpress's older flags of what a tree list's column allows (not served); the callers give them as
// numbers, and the stand-in reads none of them.
namespace DevExpress.XtraTreeList.Columns
{
  [System.Flags]
  public enum ColumnOptions
  {
    None = 0
  }
}
