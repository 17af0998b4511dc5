// Stand-in for DevExpress's options of how a tree list behaves (not served): whether its cells may be edited (an
// editor is shown only then), and how its editors behave.
namespace DevExpress.XtraTreeList
{
  public class TreeListOptionsBehavior
  {
    public bool Editable { get; set; } = true;
    public bool AutoSelectAllInEditor { get; set; } = true;
    public bool CloseEditorOnLostFocus { get; set; } = true;
    public bool ShowToolTips { get; set; } = true;
  }
}
