// Stand-in for the platform's shared empty values.
using System;

namespace JetBrains.Util
{
  public static class Empty
  {
    public static T[] Array<T>() => EmptyArray<T>.Instance;

    /// <summary>An action that does nothing.</summary>
    public static Action<T> Action<T>() => _ => { };
  }
}
