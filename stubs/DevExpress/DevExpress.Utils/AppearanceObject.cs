// Stand-in for DevExpress's look of a part of a control (not served): its background and text colours.
using System.Drawing;

namespace DevExpress.Utils
{
  public class AppearanceObject
  {
    public AppearanceObject(Color backColor, Color foreColor)
    {
      BackColor = backColor;
      ForeColor = foreColor;
    }

    public Color BackColor { get; set; }

    public Color ForeColor { get; set; }
  }
}
