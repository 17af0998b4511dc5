// Stand-in for the platform's attributes of a highlighter that the user customized.

namespace JetBrains.TextControl.DocumentMarkup
{
  public class CustomizedHighlighterAttributes
  {
  }
}
