// Stand-in for the platform's helpers of localized strings: text that is not localized, and the formatting of a
// localized format (a string that its resources don't hold stays missing).
namespace JetBrains.Application.I18n
{
  public static class LocalizedStringExtensions
  {
    /// <summary>The text as it is, marked as not to be localized.</summary>
    public static string NON_LOCALIZABLE(this string text) => text;

    /// <summary>The text as it is, marked as not localized yet.</summary>
    public static string TODO(this string text) => text;

    public static string Format(this string format, params object[] args) => format == null ? null : string.Format(format, args);
  }
}
