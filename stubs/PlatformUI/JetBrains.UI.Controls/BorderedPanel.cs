// Stand-in for the platform's WinForms panel of a table layout, filled with a colour and drawn with a border of the
// widths given for each side.
using System.Drawing;
using Thickness = System.Windows.Thickness;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.UI.Controls
{
  public class BorderedPanel : TableLayoutPanel
  {
    private Color myFillColor = SystemColors.Control;
    private Color myBorderColor = SystemColors.ControlDark;
    private Thickness myBorderWidth;

    public BorderedPanel(IUIApplication application)
    {
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
    }

    public Color FillColor
    {
      get => myFillColor;
      set
      {
        myFillColor = value;
        BackColor = value;
        Invalidate();
      }
    }

    public Color BorderColor
    {
      get => myBorderColor;
      set
      {
        myBorderColor = value;
        Invalidate();
      }
    }

    public Thickness BorderWidth
    {
      get => myBorderWidth;
      set
      {
        myBorderWidth = value;
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (var brush = new SolidBrush(myBorderColor))
      {
        var bounds = ClientRectangle;
        e.Graphics.FillRectangle(brush, 0, 0, bounds.Width, (int) myBorderWidth.Top);
        e.Graphics.FillRectangle(brush, 0, bounds.Height - (int) myBorderWidth.Bottom, bounds.Width, (int) myBorderWidth.Bottom);
        e.Graphics.FillRectangle(brush, 0, 0, (int) myBorderWidth.Left, bounds.Height);
        e.Graphics.FillRectangle(brush, bounds.Width - (int) myBorderWidth.Right, 0, (int) myBorderWidth.Right, bounds.Height);
      }
    }
  }
}
