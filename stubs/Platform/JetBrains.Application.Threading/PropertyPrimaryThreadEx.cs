// Stand-in for the platform's property that may change only on the shell's main thread: a change from another thread
// throws.
using System;
using JetBrains.DataFlow;

namespace JetBrains.Application.Threading
{
  public static class PropertyPrimaryThreadEx
  {
    public static Property<T> EnsurePrimaryThread<T>(this Property<T> property, IShellLocks locks)
    {
      property.BeforeChange.Advise(JetBrains.Lifetimes.Lifetime.Eternal, args =>
      {
        if (!locks.Dispatcher.CheckAccess())
          throw new InvalidOperationException($"The property {property.Id} changes only on the main thread.");
      });
      return property;
    }
  }
}
