// Stand-in for DevExpress's kinds of an editor's button (not served).
namespace DevExpress.XtraEditors.Controls
{
  public enum ButtonPredefines
  {
    Combo,
    Ellipsis
  }
}
