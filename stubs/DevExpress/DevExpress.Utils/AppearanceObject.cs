// Stand-in for DevExpress's look of a part of a control (not served): its background and text colours, its horizontal
// alignment and which of its settings are used.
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

    /// <summary>A look of the system's colours.</summary>
    public AppearanceObject() : this(SystemColors.Window, SystemColors.WindowText)
    {
    }

    public HorzAlignment HAlignment { get; set; }

    public StyleOptions Options { get; set; }
  }
}
