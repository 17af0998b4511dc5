// Stand-in for the platform's action that does nothing.
using System;

namespace JetBrains.Util
{
  public static class EmptyAction<T>
  {
    public static readonly Action<T> Instance = _ => { };
  }
}
