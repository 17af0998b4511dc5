// Stand-in for the platform's wrapping of rich text into a block of lines no wider than a width: lines are broken after
// the spaces between words (a word wider than the width stands on a line of its own); the parts keep their styles.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.RichText
{
  public static class RichTextBlockFormatter
  {
    public static RichTextBlock Format(RichText text, int maxWidth, IGraphicsContainer gc, RenderParams renderParams)
    {
      var block = new RichTextBlock();
      foreach (var line in Wrap(text, maxWidth, gc, renderParams))
        block.Add(line);
      return block;
    }

    public static RichTextBlock Format(RichTextBlock block, int maxWidth, IGraphicsContainer gc, RenderParams renderParams)
    {
      var result = new RichTextBlock(block.Parameters);
      foreach (var line in block.Lines.Where(line => line != null).SelectMany(line => Wrap(line, maxWidth, gc, renderParams)))
        result.Add(line);
      return result;
    }

    private static IEnumerable<RichText> Wrap(RichText text, int maxWidth, IGraphicsContainer gc, RenderParams renderParams)
    {
      var line = new RichText();
      foreach (var word in Words(text))
      {
        var longer = line.Clone().Append(word);
        if (line.Length > 0 && RichTextPainter.GetSize(longer, gc, renderParams).Width > maxWidth)
        {
          yield return line;
          line = word;
        }
        else
          line = longer;
      }
      yield return line;
    }

    /// <summary>The words of the text, each with the spaces after it, in the styles of the parts they come from.</summary>
    private static IEnumerable<RichText> Words(RichText text)
    {
      var texts = text.PartTexts;
      var styles = text.PartStyles;
      var word = new RichText();
      var afterSpace = false;
      for (var part = 0; part < texts.Count; part++)
      {
        var start = 0;
        var partText = texts[part] ?? string.Empty;
        for (var i = 0; i < partText.Length; i++)
        {
          if (partText[i] == ' ')
            afterSpace = true;
          else if (afterSpace)
          {
            word.Append(partText.Substring(start, i - start), styles[part]);
            yield return word;
            word = new RichText();
            start = i;
            afterSpace = false;
          }
        }
        if (start < partText.Length)
          word.Append(partText.Substring(start), styles[part]);
      }
      if (word.Length > 0)
        yield return word;
    }
  }
}
