// Stand-in for DevExpress's arguments of the check of a value an in-place editor is about to post (not served): the
// value, whether it is valid (a handler that rejects it says so), and the error shown when it is not.
namespace DevExpress.XtraEditors.Controls
{
  public class BaseContainerValidateEditorEventArgs : System.EventArgs
  {
    public BaseContainerValidateEditorEventArgs(object value) => Value = value;

    public object Value { get; set; }

    public bool Valid { get; set; } = true;

    public string ErrorText { get; set; }
  }
}
