// Stand-in for the platform's block of rich text (lines of formatted text), as a tool tip shows it.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.UI.RichText
{
  public class RichTextBlock
  {
    private readonly List<RichText> myLines = new List<RichText>();

    public RichTextBlock()
    {
    }

    /// <summary>A block of the other's lines.</summary>
    public RichTextBlock(RichTextBlock block)
    {
      myLines.AddRange(block.myLines);
    }

    /// <summary>A block of the one line.</summary>
    public static implicit operator RichTextBlock(string text)
    {
      var block = new RichTextBlock();
      block.Add(text);
      return block;
    }

    public void Add(RichText line) => myLines.Add(line);

    /// <summary>The plain text of the lines, one under the other.</summary>
    public string Text => string.Join("\n", myLines.Select(line => line?.Text));

    /// <summary>The block as one text; set, the block holds that text alone.</summary>
    public RichText RichText
    {
      get => new RichText(Text);
      set
      {
        myLines.Clear();
        myLines.Add(value);
      }
    }
  }
}
