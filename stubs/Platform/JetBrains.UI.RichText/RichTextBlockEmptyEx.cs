// Stand-in for the platform's test of a block of rich text without text, as an extension.
namespace JetBrains.UI.RichText
{
  public static class RichTextBlockEmptyEx
  {
    public static bool IsNullOrEmpty(this RichTextBlock block) => RichTextBlock.IsNullOrEmpty(block);
  }
}
