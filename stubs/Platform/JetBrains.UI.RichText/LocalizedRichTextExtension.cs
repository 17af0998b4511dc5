// Stand-in for the platform's mark of a rich text that is not to be localized, called as a plain static method: the text
// itself.
namespace JetBrains.UI.RichText
{
  public static class LocalizedRichTextExtension
  {
    public static RichText NON_LOCALIZABLE(RichText text) => text;
  }
}
