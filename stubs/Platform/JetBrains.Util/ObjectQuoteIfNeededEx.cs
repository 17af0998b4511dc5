// Stand-in for the platform's text of any value for messages: its text, in double quotes when it holds a space or a quote.
namespace JetBrains.Util
{
  public static class ObjectQuoteIfNeededEx
  {
    /// <summary>"null" for null.</summary>
    public static string QuoteIfNeeded(this object value) => (value?.ToString() ?? "null").QuoteIfNeeded();
  }
}
