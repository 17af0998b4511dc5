// Stand-in for the platform's helpers that attach data to an exception.
using System;

namespace JetBrains.Util
{
  public static class ExceptionDataEx
  {
    /// <summary>Puts the value into the exception's data under the key; a value that cannot be serialized is put as
    /// its text, since exception data takes serializable values only.</summary>
    public static void AddDataUnsafe(this Exception exception, string key, object value)
    {
      exception.Data[key] = value == null || value.GetType().IsSerializable ? value : value.ToString();
    }
  }
}
