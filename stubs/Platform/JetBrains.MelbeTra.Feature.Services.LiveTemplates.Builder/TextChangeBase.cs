// Stand-in for the live templates engine's change of a template's text (an engine, not rebuilt): a range of the text
// replaced; changes are applied to a text from its end, so the offsets of each are those of the text as it was.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder
{
  public class TextChangeBase
  {
    public TextChangeBase(int offset, int length, string newText)
    {
      Offset = offset;
      Length = length;
      NewText = newText;
    }

    public int Offset { get; }

    public int Length { get; }

    public string NewText { get; }

    public static string Apply(string text, IEnumerable<TextChangeBase> changes)
    {
      foreach (var change in changes.OrderByDescending(change => change.Offset))
        text = text.Substring(0, change.Offset) + change.NewText + text.Substring(change.Offset + change.Length);
      return text;
    }
  }
}
