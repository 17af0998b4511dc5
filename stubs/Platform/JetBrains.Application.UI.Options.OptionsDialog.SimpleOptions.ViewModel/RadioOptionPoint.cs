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

    /// <summary>A choice with the tooltip shown over it.</summary>
    public RadioOptionPoint(object value, string text, string toolTip = null) : this(value, text)
    {
      ToolTip = toolTip;
    }

    public string ToolTip { get; }

    public string Text => Caption;

    public object Value { get; }

    public string Caption { get; }
  }
}
