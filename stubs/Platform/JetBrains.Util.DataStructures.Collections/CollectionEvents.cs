// Stand-in for the platform's collection with events: items are added for a lifetime (and leave when it ends), and
// properties follow whether it is empty.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Util.DataStructures.Collections
{
  public class CollectionEvents<T>
  {
    private readonly ICollection<T> myItems;
    private readonly Signal<int> myCountChanged;

    public CollectionEvents(Lifetime lifetime, string name, ICollection<T> storage, bool isThreadSafe)
    {
      myItems = storage;
      myCountChanged = new Signal<int>(lifetime, name + ".CountChanged");
    }

    /// <summary>Adds the item until the lifetime ends.</summary>
    public void Add(Lifetime lifetime, T item)
    {
      lock (myItems)
        myItems.Add(item);
      myCountChanged.Fire(Count);
      lifetime.OnTermination(() =>
      {
        lock (myItems)
          myItems.Remove(item);
        myCountChanged.Fire(Count);
      });
    }

    public int Count
    {
      get
      {
        lock (myItems)
          return myItems.Count;
      }
    }

    /// <summary>True while the collection holds an item, for the lifetime.</summary>
    public IProperty<bool> CreateIsNotEmpty(Lifetime lifetime)
    {
      var property = new Property<bool>(lifetime, "IsNotEmpty") {Value = Count > 0};
      myCountChanged.Advise(lifetime, count => property.Value = count > 0);
      return property;
    }
  }
}
