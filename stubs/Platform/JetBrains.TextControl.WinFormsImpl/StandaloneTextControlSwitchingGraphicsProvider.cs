// Stand-in for the platform's graphics provider of the standalone text controls: it hands each request to the
// provider it creates for it, so that the provider in use can be switched.
using System.Drawing;
using System.Windows.Forms;
using JetBrains.TextControl.Graphics;

namespace JetBrains.TextControl.WinFormsImpl
{
  public abstract class StandaloneTextControlSwitchingGraphicsProvider : IEditorGraphicsProvider
  {
    public abstract IEditorGraphicsProvider CreateGraphicsProvider();

    public IEditorGraphics CreateEditorGraphics(Control control, Color backColor) => CreateGraphicsProvider().CreateEditorGraphics(control, backColor);
  }
}
