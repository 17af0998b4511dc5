// Stand-in for DevExpress's button of an editor (not served): of which kind it is.
namespace DevExpress.XtraEditors.Controls
{
  public class EditorButton
  {
    public EditorButton(ButtonPredefines kind) => Kind = kind;

    public ButtonPredefines Kind { get; }
  }
}
