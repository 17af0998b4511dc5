// Stand-in for the platform's mark of a rich text that is not to be localized: the text itself.
namespace JetBrains.UI.RichText
{
  public static class RichTextNonLocalizableEx
  {
    public static RichText NON_LOCALIZABLE(this RichText text) => text;
  }
}
