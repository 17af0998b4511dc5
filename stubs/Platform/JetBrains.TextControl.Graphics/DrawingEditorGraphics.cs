// Stand-in for the platform's editor graphics over a GDI+ graphics, at a given resolution.
using System.Drawing;
using JetBrains.Util.Interop;

namespace JetBrains.TextControl.Graphics
{
  public class DrawingEditorGraphics : IEditorGraphics
  {
    public DrawingEditorGraphics(System.Drawing.Graphics graphics, Color backColor, DpiResolution dpi)
    {
      Graphics = graphics;
      BackColor = backColor;
      Dpi = dpi;
    }

    public System.Drawing.Graphics Graphics { get; }

    public Color BackColor { get; }

    public DpiResolution Dpi { get; }
  }
}
