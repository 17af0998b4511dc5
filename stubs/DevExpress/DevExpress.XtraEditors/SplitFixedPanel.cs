// Stand-in for DevExpress's choice of the panel of a split container that keeps its size (not served).
namespace DevExpress.XtraEditors
{
  public enum SplitFixedPanel
  {
    None,
    Panel1,
    Panel2
  }
}
