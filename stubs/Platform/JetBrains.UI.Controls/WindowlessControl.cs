// Stand-in for the platform's windowless controls: one of plain text, measured and painted with the control font.
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Controls;
using JetBrains.DataFlow;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.Controls
{
  public static class WindowlessControl
  {
    public static IWindowlessControl Create(string text) => new TextControl(text);

    /// <summary>One of the rich text's plain text (the params' styles are not drawn).</summary>
    public static IWindowlessControl Create(JetBrains.UI.RichText.RichText text, JetBrains.UI.RichText.RenderParams renderParams) => new TextControl(text.Text);

    /// <summary>One of the block's lines' plain text, a line each.</summary>
    public static IWindowlessControl Create(JetBrains.UI.RichText.RichTextBlock text, JetBrains.UI.RichText.RenderParams renderParams) =>
      new TextControl(string.Join(System.Environment.NewLine, System.Linq.Enumerable.Select(text, line => line.Text)));

    private sealed class TextControl : IWindowlessControl
    {
      private readonly string myText;
      private Rectangle myBounds;

      public TextControl(string text)
      {
        myText = text;
      }

      public ISimpleSignal GottenDirty { get; } = new SimpleSignal("WindowlessControl.GottenDirty");

      public ISimpleSignal WantsResize { get; } = new SimpleSignal("WindowlessControl.WantsResize");

      public bool AutoActivate { get; set; }

      public Rectangle Bounds => myBounds;

      public void SetLayout(JetBrains.Application.UI.PopupLayout.LayoutResult layout) => myBounds = layout.Bounds;

      public Size GetDesiredSize(IGraphicsContainer container, Size limit) => TextRenderer.MeasureText(container.Graphics, myText, SystemFonts.DefaultFont, limit);

      public void SetBounds(IGraphicsContainer container, Rectangle bounds) => myBounds = bounds;

      public void Paint(IGraphicsContainer container) => TextRenderer.DrawText(container.Graphics, myText, SystemFonts.DefaultFont, myBounds, SystemColors.InfoText);

      public override string ToString() => myText;
    }
  }
}
