// Stand-in for the platform's tooltip of an indicator of a text control's error stripe: its text and how it is drawn.
using JetBrains.UI;

namespace JetBrains.TextControl.ErrorStripe
{
  public sealed class ErrorStripeTooltip
  {
    public ErrorStripeTooltip(string text, RichTextTipPainter painter)
    {
      Text = text;
      Painter = painter;
    }

    /// <summary>Null for no tooltip.</summary>
    public string Text { get; }

    public RichTextTipPainter Painter { get; }
  }
}
