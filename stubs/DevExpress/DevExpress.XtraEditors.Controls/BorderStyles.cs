// Stand-in for DevExpress's kinds of a control's border (not served).
namespace DevExpress.XtraEditors.Controls
{
  public enum BorderStyles
  {
    Default,
    NoBorder,
    Simple,
    Flat
  }
}
