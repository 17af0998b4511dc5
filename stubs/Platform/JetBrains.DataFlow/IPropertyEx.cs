// Stand-in for the platform's helpers of properties as the resource classes call them, by their class's name: the
// culture's component that they are handed is always there (see CultureContextComponent).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class IPropertyEx
  {
    /// <summary>Runs the handler with the value, for the lifetime, unless it is null.</summary>
    public static void WhenNotNull<T>(T value, Lifetime lifetime, Action<Lifetime, T> handler) where T : class
    {
      if (value != null)
        handler(lifetime, value);
    }
  }
}
