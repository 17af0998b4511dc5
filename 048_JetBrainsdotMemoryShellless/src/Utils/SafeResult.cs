/*
 * Holds either a non-null value or the exception that kept it from being produced. Callers create
 * one through the two static factories and read Value, which throws the stored exception on
 * failure.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.dotMemory.Shellless.Utils
{
  public sealed class SafeResult<T> where T : class
  {
    private readonly T myValue;

    private readonly Exception myException;

    private SafeResult([NotNull] T value)
    {
      if (value == null) throw new ArgumentNullException(nameof(value));
      myValue = value;
      myException = null;
    }

    private SafeResult([NotNull] Exception exception)
    {
      if (exception == null) throw new ArgumentNullException(nameof(exception));
      myException = exception;
      myValue = null;
    }

    [NotNull]
    public T Value
    {
      get
      {
        // Each constructor sets exactly one field, so a null value means a failed result.
        if (myValue == null)
          throw myException;

        return myValue;
      }
    }

    /// <summary>
    /// Null on success, so checking it avoids the throw from Value.
    /// </summary>
    [CanBeNull]
    public Exception Exception => myException;

    public static SafeResult<T> Succeeded([NotNull] T value) => new SafeResult<T>(value);

    public static SafeResult<T> Failed([NotNull] Exception exception) => new SafeResult<T>(exception);

  }
}
