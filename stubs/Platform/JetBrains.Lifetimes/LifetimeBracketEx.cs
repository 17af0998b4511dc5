// Stand-in for the platform's lifetime brackets: something opened now and closed when the lifetime ends.
using System;

namespace JetBrains.Lifetimes
{
  public static class LifetimeBracketEx
  {
    /// <summary>Runs the opening now and the closing when the lifetime ends.</summary>
    public static void AddBracket(this Lifetime lifetime, Action opening, Action closing)
    {
      opening();
      lifetime.OnTermination(closing);
    }

    /// <summary>Opens a value now and closes it when the lifetime ends.</summary>
    public static void AddBracket<T>(this Lifetime lifetime, Func<T> opening, Action<T> closing)
    {
      var value = opening();
      lifetime.OnTermination(() => closing(value));
    }
      /// <summary>Fails for a lifetime that never ends (the eternal one): what is tied to it must end some time.</summary>
    public static void AssertEverTerminated(this Lifetime lifetime, string comment)
    {
      if (lifetime.Equals(Lifetime.Eternal))
        throw new InvalidOperationException($"The lifetime must end some time: {comment}.");
    }
}
}
