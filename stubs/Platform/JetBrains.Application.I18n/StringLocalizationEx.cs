// Stand-in for the platform's marks of texts not yet localized.

namespace JetBrains.Application.I18n
{
  public static class StringLocalizationEx
  {
    /// <summary>Marks a text that is to be localized later; it is the text itself.</summary>
    public static string IMPORTANT_TODO(this string text) => text;
  }
}
