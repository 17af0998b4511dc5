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

    /// <summary>As AddDataUnsafe; the exception itself comes back.</summary>
    public static TException AddDataUnsafe<TException>(this TException exception, string key, object value) where TException : Exception
    {
      exception.Data[key] = value == null || value.GetType().IsSerializable ? value : value.ToString();
      return exception;
    }

    /// <summary>As AddData; the exception itself comes back.</summary>
    public static TException WithData<TException>(this TException exception, string key, Func<object> value) where TException : Exception
    {
      exception.AddData(key, value);
      return exception;
    }

    /// <summary>As AddDataUnsafe, with the value that the function gives now; when it throws, its exception's text.</summary>
    public static void AddData(this Exception exception, string key, Func<object> value)
    {
      object data;
      try
      {
        data = value();
      }
      catch (Exception error)
      {
        data = error.ToString();
      }
      exception.AddDataUnsafe(key, data);
    }
  }
}
