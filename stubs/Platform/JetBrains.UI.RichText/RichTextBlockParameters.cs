// Stand-in for the platform's layout of a block of rich text: the spacing of its lines and its alignment (given as
// WinForms' alignment or as the block's own of the same names).
namespace JetBrains.UI.RichText
{
  public sealed class RichTextBlockParameters
  {
    public RichTextBlockParameters(int lineSpacing) : this(lineSpacing, System.Drawing.ContentAlignment.TopLeft)
    {
    }

    public RichTextBlockParameters(int lineSpacing, System.Drawing.ContentAlignment alignment)
    {
      LineSpacing = lineSpacing;
      Alignment = alignment;
    }

    public RichTextBlockParameters(int lineSpacing, ContentAlignment alignment)
      : this(lineSpacing, (System.Drawing.ContentAlignment) System.Enum.Parse(typeof(System.Drawing.ContentAlignment), alignment.ToString()))
    {
    }

    public int LineSpacing { get; }

    public System.Drawing.ContentAlignment Alignment { get; }

    public enum ContentAlignment
    {
      TopLeft,
      TopCenter,
      TopRight,
      MiddleLeft,
      MiddleCenter,
      MiddleRight,
      BottomLeft,
      BottomCenter,
      BottomRight
    }
  }
}
