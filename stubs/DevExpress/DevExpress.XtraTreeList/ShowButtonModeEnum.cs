// Stand-in for DevExpress's modes of showing the buttons of a tree list's cell editors (not served).
namespace DevExpress.XtraTreeList
{
  public enum ShowButtonModeEnum
  {
    Default,
    ShowAlways,
    ShowForFocusedRow,
    ShowForFocusedCell,
    ShowOnlyInEditor
  }
}
