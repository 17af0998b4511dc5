// Stand-in for the platform's lazy helper: a value made by the function on first use.
using System;

namespace JetBrains.Util
{
  public static class Lazy
  {
    public static Lazy<T> Of<T>(Func<T> function) => new Lazy<T>(function);
  }
}
