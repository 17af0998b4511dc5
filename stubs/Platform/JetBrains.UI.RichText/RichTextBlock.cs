// Stand-in for the platform's block of rich text (lines of formatted text), as a tool tip shows it.
namespace JetBrains.UI.RichText
{
  public class RichTextBlock
  {
  }
}
