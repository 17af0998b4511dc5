// Stand-in for the platform's general helpers (kept with the SDK's stand-ins, since stubs/ProfilerCore holds a namespace
// of this name): a function of a value that may be null.
using System;

namespace JetBrains.Util.Special
{
  public static class GeneralUtil
  {
    public static TResult IfNotNull<T, TResult>(T value, Func<T, TResult> function) where T : class => value == null ? default : function(value);
  }
}
