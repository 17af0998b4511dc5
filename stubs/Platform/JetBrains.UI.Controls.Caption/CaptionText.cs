// Stand-in for the platform's text drawn on a WinForms control: its size in the control's font (bold where asked),
// told when the text changes it, and drawn centred in its rectangle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Controls.Caption
{
  public class CaptionText
  {
    private readonly Control myOwner;
    private readonly bool myIsBold;
    private string myText;

    public CaptionText(string text, Control owner, bool isBold)
    {
      myOwner = owner;
      myIsBold = isBold;
      myText = text;
      DesiredSize = Measure();
    }

    public event EventHandler DesiredSizeChanged;

    public string Text
    {
      get => myText;
      set
      {
        myText = value;
        var size = Measure();
        if (size == DesiredSize)
          return;
        DesiredSize = size;
        DesiredSizeChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public Size DesiredSize { get; private set; }

    public Rectangle Rectangle { get; set; }

    public Color ForeColor { get; set; } = SystemColors.ControlText;

    public void Draw(Graphics graphics)
    {
      using (var font = Font())
        TextRenderer.DrawText(graphics, myText, font, Rectangle, ForeColor,
          TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
    }

    private Size Measure()
    {
      using (var font = Font())
        return TextRenderer.MeasureText(myText, font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
    }

    private Font Font() => new Font(myOwner.Font, myIsBold ? FontStyle.Bold : FontStyle.Regular);
  }
}
