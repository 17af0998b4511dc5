// Stand-in for the platform's provider of a text editor's graphics for a control.
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.TextControl.Graphics
{
  public interface IEditorGraphicsProvider
  {
    IEditorGraphics CreateEditorGraphics(Control control, Color backColor);
  }
}
