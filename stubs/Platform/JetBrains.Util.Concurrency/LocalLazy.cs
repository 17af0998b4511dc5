// Stand-in for the platform's lazy value made from an argument.
using System;

namespace JetBrains.Util.Concurrency
{
  /// <summary>The value is made from the argument the first time it is asked for, once.</summary>
  public sealed class LocalLazy<TValue, TArgument>
  {
    private readonly Lazy<TValue> myValue;

    public LocalLazy(Func<TArgument, TValue> create, TArgument argument)
    {
      myValue = new Lazy<TValue>(() => create(argument));
    }

    public TValue GetValue() => myValue.Value;
  }
}
