// Stand-in for the platform's collection with events, kept as a list: items are added for good or for a lifetime (and
// leave when it ends), and properties follow whether it is empty.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class CollectionEvents<T> : ListEvents<T>
  {
    /// <summary>The name is for reading only.</summary>
    public CollectionEvents(string name) : base(name)
    {
    }

    /// <summary>A collection emptied when the lifetime ends; the name is for reading only, and the stand-in keeps the
    /// items in its own list, whatever storage is given.</summary>
    public CollectionEvents(Lifetime lifetime, string name, ICollection<T> storage, bool isThreadSafe) : base(lifetime, name)
    {
    }

    /// <summary>As above, living for good.</summary>
    public CollectionEvents(string name, ICollection<T> storage, bool isThreadSafe) : this(Lifetime.Eternal, name, storage, isThreadSafe)
    {
    }

    /// <summary>A collection kept in the given storage (a list), with the items it holds already; it is emptied when
    /// the lifetime ends. The name is for reading only.</summary>
    public CollectionEvents(Lifetime lifetime, string name, ICollection<T> storage) : base(lifetime, name, storage as IList<T> ?? new List<T>(storage))
    {
    }

    /// <summary>Whether adding an item held already, or removing one not held, is passed over rather than reported as an
    /// error; the stand-in reports neither.</summary>
    public bool SuppressItemErrors { get; set; }

    /// <summary>True while the collection holds an item, for the lifetime.</summary>
    public IProperty<bool> CreateIsNotEmpty(Lifetime lifetime)
    {
      var property = new Property<bool>(lifetime, "IsNotEmpty") {Value = Count > 0};
      AddRemove.Advise(lifetime, _ => property.Value = Count > 0);
      return property;
    }
  }
}
