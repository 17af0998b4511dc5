// Stand-in for the platform's lazy helper: a value made by the function on first use.
using System;

namespace JetBrains.Util
{
  public static class Lazy
  {
    public static Lazy<T> Of<T>(Func<T> function) => new Lazy<T>(function);

    /// <summary>A value made by the function on first use, by one thread only when asked.</summary>
    public static Lazy<T> Of<T>(Func<T> function, bool isThreadSafe) => new Lazy<T>(function, isThreadSafe);

    /// <summary>A value made already.</summary>
    public static Lazy<T> Of<T>(T value) => new Lazy<T>(() => value);
  }
}
