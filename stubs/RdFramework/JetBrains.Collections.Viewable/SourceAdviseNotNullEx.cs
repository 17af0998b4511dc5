// Stand-in for the protocol framework's advice of a source's values that are not null.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class SourceAdviseNotNullEx
  {
    public static void AdviseNotNull<T>(this ISource<T> source, Lifetime lifetime, Action<T> handler) where T : class =>
      source.Advise(lifetime, value =>
      {
        if (value != null)
          handler(value);
      });
  }
}
