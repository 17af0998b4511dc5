// Stand-in for the platform's font: its family, size in points and style.
using JetBrains.UI.RichText;

namespace JetBrains.Util.RichText
{
  public class JetFont
  {
    public JetFont(string familyName, float size, JetFontStyles style)
    {
      FamilyName = familyName;
      Size = size;
      Style = style;
    }

    public string FamilyName { get; }

    public float Size { get; }

    public JetFontStyles Style { get; }

    public static JetFont FromGdi(System.Drawing.Font font) =>
      new JetFont(font.FontFamily.Name, font.SizeInPoints, (JetFontStyles) (font.Style & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)));

    public System.Drawing.Font ToGdi() =>
      new System.Drawing.Font(FamilyName, Size, (System.Drawing.FontStyle) Style);
  }
}
