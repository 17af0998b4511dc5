// Stand-in for the platform's binding of a bindable collection (or another object that is disposed) to a lifetime: it
// is disposed when the lifetime ends.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.BindableLinq.Extensions
{
  public static class WithLifetimeEx
  {
    /// <summary>The object, disposed when the lifetime ends.</summary>
    public static T WithLifetime<T>(this T disposable, Lifetime lifetime) where T : IDisposable
    {
      lifetime.AddDispose(disposable);
      return disposable;
    }
  }
}
