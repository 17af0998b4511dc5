// Stand-in for the platform's check that a property changes only on the threading's primary (main) thread.
using System;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.DataFlow
{
  public static class PropertyThreadEx
  {
    /// <summary>From now on a change off the primary thread throws.</summary>
    public static IProperty<T> EnsurePrimaryThread<T>(this IProperty<T> property, IThreading threading)
    {
      property.Change.Advise(Lifetime.Eternal, _ =>
      {
        if (!threading.Dispatcher.CheckAccess())
          throw new InvalidOperationException($"The property {property.Id} changes only on the primary thread.");
      });
      return property;
    }
  }
}
