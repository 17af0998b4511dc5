// Stand-in for the platform's block of rich text (lines of formatted text), as a tool tip shows it, with its layout.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.UI.RichText
{
  public class RichTextBlock : IEnumerable<RichText>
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

    /// <summary>An empty block of the layout.</summary>
    public RichTextBlock(RichTextBlockParameters parameters)
    {
      Parameters = parameters;
    }

    /// <summary>Whether the block is null or has no text.</summary>
    public static bool IsNullOrEmpty(RichTextBlock block) => block == null || block.myLines.All(line => line == null || line.Length == 0);

    /// <summary>Adds the other's lines at the end.</summary>
    public void AddLines(RichTextBlock block) => myLines.AddRange(block.myLines);

    /// <summary>Adds copies of the other's lines at the end (none for no block).</summary>
    public void AddLinesCloned(RichTextBlock block)
    {
      if (block != null)
        myLines.AddRange(block.myLines.Select(line => line.Clone()));
    }

    /// <summary>A block of the one line.</summary>
    public static implicit operator RichTextBlock(string text)
    {
      var block = new RichTextBlock();
      block.Add(text);
      return block;
    }

    /// <summary>A block of the one line.</summary>
    public static implicit operator RichTextBlock(RichText line)
    {
      var block = new RichTextBlock();
      block.Add(line);
      return block;
    }

    public void Add(RichText line) => myLines.Add(line);

    public IEnumerator<RichText> GetEnumerator() => myLines.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>The lines, in order.</summary>
    public IList<RichText> Lines => myLines;

    /// <summary>How the block is laid out where it is drawn.</summary>
    public RichTextBlockParameters Parameters { get; set; }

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
