// Stand-in for the platform's signal of the items added to and removed from a collection.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public sealed class AddRemoveSignal<T> : Signal<AddRemoveEventArgs<T>>
  {
    /// <summary>Calls the handler for each item added while the lifetime lasts.</summary>
    public void Advise_Add(Lifetime lifetime, Action<AddRemoveEventArgs<T>> handler) => Advise(lifetime, args =>
    {
      if (args.IsAdding)
        handler(args);
    });
  }
}
