// Stand-in for DevExpress's handler of the check of an in-place editor's value (not served).
namespace DevExpress.XtraEditors.Controls
{
  public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}
