// Stand-in for the platform's test of what an exception is: it, or an exception inside it, is of the type.
using System;

namespace JetBrains.Util
{
  public static class ExceptionIsEx
  {
    public static bool Is<T>(this Exception exception) where T : Exception
    {
      for (var current = exception; current != null; current = current.InnerException)
        if (current is T)
          return true;
      return false;
    }
  }
}
