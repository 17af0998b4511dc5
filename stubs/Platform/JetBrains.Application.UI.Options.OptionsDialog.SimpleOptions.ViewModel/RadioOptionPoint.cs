// Stand-in for the platform's choice of a radio option of a simple options page: the value it sets and its caption.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel
{
  public class RadioOptionPoint
  {
    public RadioOptionPoint(object value, string caption)
    {
      Value = value;
      Caption = caption;
    }

    public object Value { get; }

    public string Caption { get; }
  }
}
