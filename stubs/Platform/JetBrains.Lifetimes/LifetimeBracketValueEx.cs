// Stand-in for the platform's lifetime bracket of a value: the value opened now, handed back, and closed when the
// lifetime ends.
using System;

namespace JetBrains.Lifetimes
{
  public static class LifetimeBracketValueEx
  {
    /// <summary>Runs the opening now and the closing when the lifetime ends.</summary>
    public static void Bracket(this Lifetime lifetime, Action opening, Action closing)
    {
      opening();
      lifetime.OnTermination(closing);
    }

    public static T Bracket<T>(this Lifetime lifetime, Func<T> opening, Action<T> closing)
    {
      var value = opening();
      lifetime.OnTermination(() => closing(value));
      return value;
    }
  }
}
