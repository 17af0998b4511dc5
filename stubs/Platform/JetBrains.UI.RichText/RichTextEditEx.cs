// Stand-in for the platform's edits of a rich text: a font style over a range, one colour over the whole text, and a
// text put before it.
using JetBrains.Util.Media;

namespace JetBrains.UI.RichText
{
  public static class RichTextEditEx
  {
    public static void SetStyle(this RichText text, JetFontStyles fontStyle, int startOffset, int length) =>
      text.SetStyle(new TextStyle(fontStyle), startOffset, length);

    public static void SetForeColor(this RichText text, JetRgbaColor color) => text.SetForeColor(color, 0, text.Length);

    public static void Prepend(this RichText text, RichText prefix)
    {
      var rest = text.Clone();
      text.Clear();
      text.Append(prefix).Append(rest);
    }
  }
}
