// Stand-in for the platform's reader of simple markdown into rich text: text between "**" marks is bold, the rest plain.
using JetBrains.Util.RichText;

namespace JetBrains.UI.RichText
{
  public static class RichTextFromSimpleMarkdown
  {
    public static RichText Convert(string markdown)
    {
      var text = new RichText();
      var parts = (markdown ?? "").Split(new[] {"**"}, System.StringSplitOptions.None);
      for (var i = 0; i < parts.Length; i++)
        if (parts[i].Length > 0)
          text.Append(parts[i], i % 2 == 1 ? new TextStyle(JetFontStyles.Bold) : null);
      return text;
    }
  }
}
