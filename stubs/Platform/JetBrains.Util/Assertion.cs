// Stand-in for the platform's assertions: a failed one is logged as an error.
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public static class Assertion
  {
    /// <summary>The value itself; throws when it is null.</summary>
    public static T NotNull<T>(this T value) where T : class => value ?? throw new System.InvalidOperationException("Value of " + typeof(T).Name + " is null");

    /// <summary>The value itself; throws with the message when it is null.</summary>
    public static T NotNull<T>(this T value, string message) where T : class => value ?? throw new System.InvalidOperationException(message);

    public static void Fail(string message) => Logger.LogError("Assertion failed: " + message);

    public static void Fail(string format, params object[] args) => Fail(string.Format(format, args));

    /// <summary>Logs the failure when the condition is false.</summary>
    /// <summary>Throws with the message when the condition doesn't hold.</summary>
    public static void Require(bool condition, string message)
    {
      if (!condition)
        throw new System.InvalidOperationException("Requirement failed: " + message);
    }

    /// <summary>Throws with the message when the value is null.</summary>
    public static void AssertNotNull(object value, string message)
    {
      if (value == null)
        throw new System.InvalidOperationException(message);
    }

    public static void Assert(bool condition, string message)
    {
      if (!condition)
        Fail(message);
    }
  }
}
