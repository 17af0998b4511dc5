// Stand-in for the platform's rich text: here its plain text only.
namespace JetBrains.UI.RichText
{
  public class RichText
  {
    public RichText(string text)
    {
      Text = text;
    }

    public RichText(string text, TextStyle style) : this(text)
    {
      Style = style;
    }

    public string Text { get; }

    /// <summary>The style of the whole text; null for the default.</summary>
    public TextStyle Style { get; }

    public static implicit operator RichText(string text) => new RichText(text);

    public override string ToString() => Text;

    /// <summary>The plain text; the flag asks for its formatting too, which plain text hasn't.</summary>
    public string ToString(bool withFormatting) => Text;
  }
}
