// Stand-in for DevExpress's ways an editor shows its text (not served).
namespace DevExpress.XtraEditors.Controls
{
  public enum TextEditStyles
  {
    Standard,
    DisableTextEditor,
    HideTextEditor
  }
}
