// Stand-in for the platform's helper that gets a result out of an action: the body is given a maker of actions that
// compute the result and keep it, and the result kept is returned (the default when none ran to its end).
using System;

namespace JetBrains.Util
{
  public static class FEx
  {
    public static T Return<T>(Action<Func<Func<T>, Action>> body)
    {
      var result = default(T);
      body(compute => () => result = compute());
      return result;
    }
  }
}
