// Stand-in for the platform's use of a value in an action, written after the value (with ?. only when it is there).
using System;

namespace JetBrains
{
  public static class LetEx
  {
    public static void Let<T>(this T value, Action<T> action) => action(value);
  }
}
