// Stand-in for the platform's helper that attaches data that may be private (paths, names) to an exception.
using System;

namespace JetBrains.Util
{
  public static class SensitiveDataEx
  {
    /// <summary>Puts the value into the exception's data under the key, and gives the exception back.</summary>
    public static TException WithSensitiveData<TException>(this TException exception, string key, string value) where TException : Exception
    {
      exception.Data[key] = value;
      return exception;
    }
  }
}
