// Stand-in for the platform's attributes of a highlighter that the user customized: its background colour (empty when it
// has none).

namespace JetBrains.TextControl.DocumentMarkup
{
  public class CustomizedHighlighterAttributes
  {
    public System.Drawing.Color BackgroundColor { get; set; }
  }
}
