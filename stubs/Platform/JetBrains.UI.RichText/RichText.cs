// Stand-in for the platform's rich text: its plain text, made of parts that each may have a style.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.UI.RichText
{
  public class RichText
  {
    private readonly List<KeyValuePair<string, TextStyle>> myParts = new List<KeyValuePair<string, TextStyle>>();

    /// <summary>An empty text, to be appended to.</summary>
    public RichText()
    {
    }

    public RichText(string text)
    {
      myParts.Add(new KeyValuePair<string, TextStyle>(text, null));
    }

    public RichText(string text, TextStyle style) : this(text)
    {
      Style = style;
    }

    public string Text => myParts.Count == 1 ? myParts[0].Key : string.Concat(myParts.Select(part => part.Key));

    /// <summary>The style of the whole text; null for the default.</summary>
    public TextStyle Style { get; }

    public int Length => myParts.Sum(part => part.Key?.Length ?? 0);

    /// <summary>Adds the text, in the style, at the end; gives this text.</summary>
    public RichText Append(string text, TextStyle style)
    {
      myParts.Add(new KeyValuePair<string, TextStyle>(text, style));
      return this;
    }

    /// <summary>Adds the text, in the default style, at the end; gives this text.</summary>
    public RichText Append(string text) => Append(text, null);

    /// <summary>Adds the parts of the other text at the end; gives this text.</summary>
    public RichText Append(RichText text)
    {
      foreach (var part in text.myParts)
        myParts.Add(new KeyValuePair<string, TextStyle>(part.Key, part.Value ?? text.Style));
      return this;
    }

    public static implicit operator RichText(string text) => new RichText(text);

    public override string ToString() => Text;

    /// <summary>The plain text; the flag asks for its formatting too, which plain text hasn't.</summary>
    public string ToString(bool withFormatting) => Text;
  }
}
