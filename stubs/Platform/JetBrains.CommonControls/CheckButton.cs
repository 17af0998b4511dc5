// Stand-in for the platform's WinForms button that stays pressed while checked: a check box drawn as a button, with its
// tool tip and the colour table it is drawn with.
using System.Windows.Forms;

namespace JetBrains.CommonControls
{
  public class CheckButton : CheckBox
  {
    private readonly ToolTip myToolTip = new ToolTip();

    public CheckButton()
    {
      Appearance = Appearance.Button;
    }

    public string ToolTipText
    {
      get => myToolTip.GetToolTip(this);
      set => myToolTip.SetToolTip(this, value);
    }

    public ProfessionalColorTable ColorTable { get; set; }
  }
}
