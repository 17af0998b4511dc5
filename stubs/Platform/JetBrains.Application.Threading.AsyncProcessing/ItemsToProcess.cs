// Stand-in for the platform's queue of items that an asynchronous processor takes: each item added is told to it.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Threading.AsyncProcessing
{
  public class ItemsToProcess<T>
  {
    /// <summary>The logger is for reading only.</summary>
    public ItemsToProcess(Lifetime lifetime, ILogger logger)
    {
      Added = new Signal<T>(lifetime, "ItemsToProcess::Added");
    }

    public Signal<T> Added { get; }

    public void Add(T item) => Added.Fire(item);
  }
}
