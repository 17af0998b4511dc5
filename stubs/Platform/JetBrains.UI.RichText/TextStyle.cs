// Stand-in for the platform's style of a rich text: its font style.
namespace JetBrains.UI.RichText
{
  public class TextStyle
  {
    public TextStyle(JetFontStyles fontStyle)
    {
      FontStyle = fontStyle;
    }

    public JetFontStyles FontStyle { get; }
  }
}
