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

    public string GetText() => Text;

    public int Length => myParts.Sum(part => part.Key?.Length ?? 0);

    /// <summary>Adds the text, in the style, at the end; gives this text.</summary>
    public RichText Append(string text, TextStyle style)
    {
      myParts.Add(new KeyValuePair<string, TextStyle>(text, style));
      return this;
    }

    /// <summary>Adds the character, in the style, at the end; gives this text.</summary>
    public RichText Append(char c, TextStyle style) => Append(c.ToString(), style);

    /// <summary>Adds the text, in the default style, at the end; gives this text.</summary>
    public RichText Append(string text) => Append(text, null);

    /// <summary>Adds the parts of the other text at the end; gives this text.</summary>
    public RichText Append(RichText text)
    {
      foreach (var part in text.myParts)
        myParts.Add(new KeyValuePair<string, TextStyle>(part.Key, part.Value ?? text.Style));
      return this;
    }

    /// <summary>A copy of the text without the white space it starts with.</summary>
    public RichText TrimStart()
    {
      var result = new RichText();
      var trimming = true;
      foreach (var part in myParts)
      {
        var text = trimming ? (part.Key ?? "").TrimStart() : part.Key;
        trimming = trimming && text.Length == 0;
        if (!trimming)
          result.myParts.Add(new KeyValuePair<string, TextStyle>(text, part.Value ?? Style));
      }
      return result;
    }

    /// <summary>A copy of the text, part by part.</summary>
    public RichText Clone() => new RichText().Append(this);

    /// <summary>Removes every part.</summary>
    public void Clear() => myParts.Clear();

    /// <summary>Sets the effect and the colour on every part.</summary>
    public void SetStyle(TextStyle.EffectStyle effect, JetBrains.Util.Media.JetRgbaColor color)
    {
      for (var i = 0; i < myParts.Count; i++)
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key, new TextStyle(effect, color));
    }

    /// <summary>Sets the style on every part.</summary>
    public void SetStyle(TextStyle style)
    {
      for (var i = 0; i < myParts.Count; i++)
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key, style);
    }

    /// <summary>Sets the font style on every part, with the part's colour.</summary>
    public void SetStyle(JetFontStyles fontStyle)
    {
      for (var i = 0; i < myParts.Count; i++)
      {
        var old = myParts[i].Value ?? Style;
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key,
          new TextStyle((System.Drawing.FontStyle) fontStyle, old?.ForegroundColor ?? System.Drawing.Color.Empty));
      }
    }

    /// <summary>Sets the font style on every part, with the part's colour: bold and italic as the part's font style, a
    /// strikeout or underline as its effect.</summary>
    public void SetStyle(System.Drawing.FontStyle fontStyle)
    {
      for (var i = 0; i < myParts.Count; i++)
      {
        var old = myParts[i].Value ?? Style ?? TextStyle.Default;
        var effect = (fontStyle & System.Drawing.FontStyle.Strikeout) != 0 ? TextStyle.EffectStyle.Strikeout
          : (fontStyle & System.Drawing.FontStyle.Underline) != 0 ? TextStyle.EffectStyle.Underline : old.Effect;
        var font = old.FontStyle | (JetFontStyles) (fontStyle & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key, Restyled(font, old.ForegroundColor, effect));
      }
    }

    /// <summary>Sets the colour on every part, with the part's font style and effect.</summary>
    public void SetForeColor(System.Drawing.Color color)
    {
      for (var i = 0; i < myParts.Count; i++)
      {
        var old = myParts[i].Value ?? Style ?? TextStyle.Default;
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key, Restyled(old.FontStyle, color, old.Effect));
      }
    }

    private static TextStyle Restyled(JetFontStyles font, System.Drawing.Color foreground, TextStyle.EffectStyle effect) =>
      new TextStyle(font, default, default, effect, default, null) {ForegroundColor = foreground};

    /// <summary>The parts of the left text, then those of the right one.</summary>
    public static RichText operator +(RichText left, RichText right) => left.Clone().Append(right);

    /// <summary>Sets the colour on the characters of the range, with their parts' font style and effect; the parts are
    /// split where the range starts and ends.</summary>
    public void SetForeColor(JetBrains.Util.Media.JetRgbaColor color, int startOffset, int length)
    {
      var parts = new List<KeyValuePair<string, TextStyle>>();
      var offset = 0;
      foreach (var part in myParts)
      {
        var text = part.Key ?? string.Empty;
        var style = part.Value ?? Style ?? TextStyle.Default;
        var start = System.Math.Max(0, System.Math.Min(text.Length, startOffset - offset));
        var end = System.Math.Max(start, System.Math.Min(text.Length, startOffset + length - offset));
        if (start > 0)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(0, start), part.Value));
        if (end > start)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(start, end - start), Restyled(style.FontStyle, color.ToColor(), style.Effect)));
        if (end < text.Length || text.Length == 0)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(end), part.Value));
        offset += text.Length;
      }
      myParts.Clear();
      myParts.AddRange(parts);
    }

    /// <summary>Sets the style on the characters of the range; the parts are split where the range starts and ends.</summary>
    public void SetStyle(TextStyle style, int startOffset, int length)
    {
      var parts = new List<KeyValuePair<string, TextStyle>>();
      var offset = 0;
      foreach (var part in myParts)
      {
        var text = part.Key ?? string.Empty;
        var start = System.Math.Max(0, System.Math.Min(text.Length, startOffset - offset));
        var end = System.Math.Max(start, System.Math.Min(text.Length, startOffset + length - offset));
        if (start > 0)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(0, start), part.Value));
        if (end > start)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(start, end - start), style));
        if (end < text.Length || text.Length == 0)
          parts.Add(new KeyValuePair<string, TextStyle>(text.Substring(end), part.Value));
        offset += text.Length;
      }
      myParts.Clear();
      myParts.AddRange(parts);
    }

    /// <summary>The parts, in order: a part's text and its style (its style set anew changes the part).</summary>
    public IList<RichString> GetFormattedParts() => Enumerable.Range(0, myParts.Count).Select(index => new RichString(this, index)).ToList();

    /// <summary>The background of the first part; transparent for none.</summary>
    public JetBrains.Util.Media.JetRgbaColor BackgroundColor =>
      myParts.Count == 0 ? default : (JetBrains.Util.Media.JetRgbaColor) (myParts[0].Value ?? Style ?? TextStyle.Default).BackgroundColor;

    /// <summary>Sets the background on every part, with the part's font style, colours and effect.</summary>
    public void SetBackColor(JetBrains.Util.Media.JetRgbaColor color)
    {
      for (var i = 0; i < myParts.Count; i++)
      {
        var old = myParts[i].Value ?? Style ?? TextStyle.Default;
        myParts[i] = new KeyValuePair<string, TextStyle>(myParts[i].Key,
          new TextStyle(old.FontStyle, old.ForegroundColor, color.ToColor()) {Effect = old.Effect, EffectColor = old.EffectColor});
      }
    }

    /// <summary>A part of a rich text: its text and style.</summary>
    public sealed class RichString
    {
      private readonly RichText myOwner;
      private readonly int myIndex;

      internal RichString(RichText owner, int index)
      {
        myOwner = owner;
        myIndex = index;
      }

      public string Text => myOwner.myParts[myIndex].Key;

      public TextStyle Style
      {
        get => myOwner.myParts[myIndex].Value ?? myOwner.Style ?? TextStyle.Default;
        set => myOwner.myParts[myIndex] = new KeyValuePair<string, TextStyle>(Text, value);
      }
    }

    /// <summary>The text of each part, in order.</summary>
    public IList<string> PartTexts => myParts.Select(part => part.Key).ToList();

    /// <summary>The style of each part, in order (null: the default).</summary>
    public IList<TextStyle> PartStyles => myParts.Select(part => part.Value ?? Style).ToList();

    /// <summary>The format's text with each placeholder {n} replaced by the n-th text, its parts kept.</summary>
    public static RichText Format(RichText format, params RichText[] args)
    {
      var result = new RichText();
      var text = format.Text ?? string.Empty;
      var start = 0;
      var match = System.Text.RegularExpressions.Regex.Match(text, @"\{(\d+)\}");
      for (; match.Success; match = match.NextMatch())
      {
        result.Append(text.Substring(start, match.Index - start), format.Style);
        result.Append(args[int.Parse(match.Groups[1].Value)]);
        start = match.Index + match.Length;
      }
      result.Append(text.Substring(start), format.Style);
      return result;
    }

    public static implicit operator RichText(string text) => new RichText(text);

    /// <summary>The plain text.</summary>
    public static explicit operator string(RichText text) => text?.Text;

    /// <summary>A new empty text.</summary>
    public static RichText Empty => new RichText();

    public override string ToString() => Text;

    /// <summary>The plain text; the flag asks for its formatting too, which plain text hasn't.</summary>
    public string ToString(bool withFormatting) => Text;
  }
}
