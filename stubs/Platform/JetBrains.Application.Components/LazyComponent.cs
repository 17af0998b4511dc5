// Stand-in for the platform's dependency on a component that is taken when first asked for: the value made then, once.
using System;

namespace JetBrains.Application.Components
{
  public sealed class LazyComponent<T> : ILazy<T>
  {
    private readonly Lazy<T> myValue;

    public LazyComponent(Func<T> getValue)
    {
      myValue = new Lazy<T>(getValue);
    }

    public T GetValueSync() => myValue.Value;
  }
}
