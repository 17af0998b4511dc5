// Stand-in for the platform's assertions of the diagnostics library: a value that must not be null.
using System;

namespace JetBrains.Diagnostics
{
  public static class NotNullAssertionEx
  {
    /// <summary>The value; throws when it is null.</summary>
    public static T AssertNotNull<T>(this T value) where T : class =>
      value ?? throw new InvalidOperationException("Value of " + typeof(T).Name + " is null");

    /// <summary>The value; throws with the message when it is null.</summary>
    public static T NotNull<T>(this T value, object message) where T : class =>
      value ?? throw new InvalidOperationException("Value of " + typeof(T).Name + " is null: " + message);

    /// <summary>The value; throws when it is null (the arguments, when given, are named in the message).</summary>
    public static T NotNull<T>(this T value, params object[] args) where T : class =>
      value ?? throw new InvalidOperationException("Value of " + typeof(T).Name + " is null" + (args.Length == 0 ? "" : ": " + string.Join(", ", args)));
  }
}
