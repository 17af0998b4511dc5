// Stand-in for the platform's layout of a block of rich text: the spacing of its lines and its alignment.
using System.Drawing;

namespace JetBrains.UI.RichText
{
  public sealed class RichTextBlockParameters
  {
    public RichTextBlockParameters(int lineSpacing) : this(lineSpacing, ContentAlignment.TopLeft)
    {
    }

    public RichTextBlockParameters(int lineSpacing, ContentAlignment alignment)
    {
      LineSpacing = lineSpacing;
      Alignment = alignment;
    }

    public int LineSpacing { get; }

    public ContentAlignment Alignment { get; }
  }
}
