// Stand-in for the platform's windowless painter of a tooltip's rich text: it measures and paints the text's lines with
// its parameters (colour, font, underline), and asks to be painted again when they change.
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI
{
  /// <summary>
  /// Measures and paints only the block's plain text, in one font and one colour, underlined at
  /// most. The platform's painter instead draws each part of the rich text in its own style.
  /// </summary>
  public class RichTextTipPainter : IWindowlessControl
  {
    private Rectangle myBounds;

    public RichTextTipPainter(string text)
    {
      RichTextBlock = new Property<RichTextBlock>("RichTextTipPainter.RichTextBlock", (RichTextBlock) text);
      RenderParams = new Property<RenderParams>("RichTextTipPainter.RenderParams", new RenderParams());
      RichTextBlock.Change.Advise(Lifetime.Eternal, _ => Repaint());
      RenderParams.Change.Advise(Lifetime.Eternal, _ => Repaint());
    }

    /// <summary>A painter of the block's lines.</summary>
    public RichTextTipPainter(RichTextBlock block) : this(block.Text)
    {
      RichTextBlock.Value = block;
    }

    public IProperty<RichTextBlock> RichTextBlock { get; }

    public IProperty<RenderParams> RenderParams { get; }

    public ISimpleSignal GottenDirty { get; } = new SimpleSignal("RichTextTipPainter.GottenDirty");

    public ISimpleSignal WantsResize { get; } = new SimpleSignal("RichTextTipPainter.WantsResize");

    public bool AutoActivate { get; set; }

    public Rectangle Bounds => myBounds;

    public void SetLayout(LayoutResult layout) => myBounds = layout.Bounds;

    private void Repaint()
    {
      WantsResize.Fire();
      GottenDirty.Fire();
    }

    private Font Font => RenderParams.Value?.FontOverride?.ToGdi() ?? SystemFonts.StatusFont;

    public Size GetDesiredSize(IGraphicsContainer container, Size limit) =>
      TextRenderer.MeasureText(container.Graphics, RichTextBlock.Value?.Text ?? string.Empty, Font, limit);

    public void SetBounds(IGraphicsContainer container, Rectangle bounds) => myBounds = bounds;

    public void Paint(IGraphicsContainer container)
    {
      var parameters = RenderParams.Value;
      using (var font = parameters?.Effect == TextStyle.EffectStyle.Underline ? new Font(Font, Font.Style | FontStyle.Underline) : Font)
        TextRenderer.DrawText(container.Graphics, RichTextBlock.Value?.Text ?? string.Empty, font, myBounds,
          parameters != null ? parameters.NeutralForegroundColor.ToColor() : SystemColors.InfoText);
    }
  }
}
