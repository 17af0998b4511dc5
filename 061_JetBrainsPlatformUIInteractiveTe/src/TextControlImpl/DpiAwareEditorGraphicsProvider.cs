/*
 * Builds editor graphics for a WinForms control, applying one DPI resolution fixed at construction
 * to every graphics object it creates.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.TextControl.Graphics;
using JetBrains.UI.Extensions;
using JetBrains.Util.Interop;

namespace JetBrains.Platform.UIInteractive.Text.TextControl.TextControlImpl
{
  public class DpiAwareEditorGraphicsProvider : IEditorGraphicsProvider
  {
    private readonly DpiResolution myDpi;

    public DpiAwareEditorGraphicsProvider(DpiResolution dpi)
    {
      myDpi = dpi;
    }

    #region IEditorGraphicsProvider Members

    public IEditorGraphics CreateEditorGraphics(Control control, Color backColor)
    {
      // Each call gets a fresh Graphics from the control, and the stored DPI is passed both to its
      // wrapper and to the editor graphics.
      return new DrawingEditorGraphics(control.CreateGraphics().WithDpi(myDpi), backColor, myDpi);
    }

    #endregion
  }
}
