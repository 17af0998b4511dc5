// Stand-in for the platform's general helpers (kept with the SDK's stand-ins, since stubs/ProfilerCore holds a namespace
// of this name): an action with a value, a function of a value that may be null, of a disposable, and a value's text quoted when needed.
using System;

namespace JetBrains.Util.Special
{
  public static class GeneralUtil
  {
    /// <summary>Calls the action with the value.</summary>
    public static void With<T>(T value, Action<T> action) => action(value);

    public static TResult IfNotNull<T, TResult>(T value, Func<T, TResult> function) where T : class => value == null ? default : function(value);

    /// <summary>The function's result on the disposable, which is disposed after it, even when the function throws.</summary>
    public static TResult WithDispose<T, TResult>(T disposable, Func<T, TResult> function) where T : IDisposable
    {
      using (disposable)
        return function(disposable);
    }

    /// <summary>The value's text in quotes when it has spaces or is empty; "null" for null.</summary>
    public static string QuoteIfNeeded(object value)
    {
      var text = value?.ToString();
      if (text == null)
        return "null";
      return text.Length == 0 || text.IndexOfAny(new[] {' ', '\t'}) >= 0 ? "\"" + text + "\"" : text;
    }
  }
}
