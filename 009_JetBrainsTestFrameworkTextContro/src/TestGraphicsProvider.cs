/*
 * Every caller gets one shared TestEditorGraphics, built once from the scheme current at
 * construction, whatever control or back colour it passes. The same instance is exposed through
 * Graphics.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.TextControl;
using JetBrains.TextControl.Graphics;

namespace JetBrains.TestFramework.TextControl
{
  public class TestGraphicsProvider : IEditorGraphicsProvider
  {
    private readonly TestEditorGraphics myGraphics;

    public TestGraphicsProvider(ITextControlSchemeManager textControlSchemeManager)
    {
      myGraphics = new TestEditorGraphics(textControlSchemeManager.GetScheme());
    }

    public TestEditorGraphics Graphics => myGraphics;

    public IEditorGraphics CreateEditorGraphics(Control control, Color backColor)
    {
      return myGraphics;
    }
  }
}
