// Stand-in for the platform's mark of a rich text still to be localized: the text itself.
using JetBrains.UI.RichText;

namespace JetBrains.UI.RichText.Extensions
{
  public static class RichTextLocalizationEx
  {
    public static RichText IMPORTANT_TODO(this RichText text) => text;
  }
}
