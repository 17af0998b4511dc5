// Stand-in for the platform's action without arguments that does nothing.
using System;

namespace JetBrains.Util
{
  public static class EmptyAction
  {
    public static readonly Action Instance = () => { };
  }
}
