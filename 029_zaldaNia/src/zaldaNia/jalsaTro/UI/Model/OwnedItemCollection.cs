using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A read only view of the items (bends, labels or ports) that a graph's owners (nodes or edges) hold,
  /// over the graph's collection of owners; the graph tells it of the items and owners added, removed and
  /// changed, and it raises them as its events (an owner's items are added or removed with it).
  /// </summary>
  public abstract class OwnedItemCollection<TOwner, TItem> : IObservableCollection<TItem>
  {
    private readonly ICollection<TOwner> owners;

    protected OwnedItemCollection(ICollection<TOwner> owners)
    {
      this.owners = owners;
    }

    /// <summary>The items that <paramref name="owner"/> holds.</summary>
    protected abstract IEnumerable<TItem> GetItems(TOwner owner);

    public event SelectionChangedHandler<TItem> ItemAdded;

    public event SelectionChangedHandler<TItem> ItemRemoved;

    public event SelectionChangedHandler<TItem> ItemChanged;

    public void OnItemAdded(TItem item)
    {
      if (ItemAdded != null)
      {
        ItemAdded(this, new ItemEventArgs<TItem>(item));
      }
    }

    public void OnItemRemoved(TItem item)
    {
      if (ItemRemoved != null)
      {
        ItemRemoved(this, new ItemEventArgs<TItem>(item));
      }
    }

    public void OnItemChanged(TItem item)
    {
      if (ItemChanged != null)
      {
        ItemChanged(this, new ItemEventArgs<TItem>(item));
      }
    }

    /// <summary>The owner's items become part of this view.</summary>
    public void OnOwnerAdded(TOwner owner)
    {
      foreach (TItem item in GetItems(owner))
      {
        OnItemAdded(item);
      }
    }

    /// <summary>The owner's items leave this view.</summary>
    public void OnOwnerRemoved(TOwner owner)
    {
      foreach (TItem item in GetItems(owner))
      {
        OnItemRemoved(item);
      }
    }

    public IEnumerator<TItem> GetEnumerator()
    {
      foreach (TOwner owner in owners)
      {
        foreach (TItem item in GetItems(owner))
        {
          yield return item;
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public int Count
    {
      get
      {
        int count = 0;
        foreach (TOwner owner in owners)
        {
          foreach (TItem item in GetItems(owner))
          {
            count++;
          }
        }
        return count;
      }
    }

    public bool Contains(TItem item)
    {
      foreach (TItem held in this)
      {
        if (EqualityComparer<TItem>.Default.Equals(held, item))
        {
          return true;
        }
      }
      return false;
    }

    public void CopyTo(TItem[] array, int arrayIndex)
    {
      foreach (TItem item in this)
      {
        array[arrayIndex++] = item;
      }
    }

    public bool IsReadOnly
    {
      get { return true; }
    }

    public void Add(TItem item)
    {
      throw new NotSupportedException();
    }

    public bool Remove(TItem item)
    {
      throw new NotSupportedException();
    }

    public void Clear()
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>The bends of a graph's edges.</summary>
  public class BendCollection : OwnedItemCollection<IEdge, IBend>
  {
    public BendCollection(ICollection<IEdge> edges) : base(edges)
    {
    }

    protected override IEnumerable<IBend> GetItems(IEdge owner)
    {
      return owner.Bends;
    }
  }

  /// <summary>The labels of a graph's nodes or edges.</summary>
  public class LabelCollection<TOwner> : OwnedItemCollection<TOwner, ILabel> where TOwner : ILabelOwner
  {
    public LabelCollection(ICollection<TOwner> owners) : base(owners)
    {
    }

    protected override IEnumerable<ILabel> GetItems(TOwner owner)
    {
      return owner.Labels;
    }
  }

  /// <summary>The ports of a graph's nodes or edges.</summary>
  public class PortCollection<TOwner> : OwnedItemCollection<TOwner, IPort> where TOwner : IPortOwner
  {
    public PortCollection(ICollection<TOwner> owners) : base(owners)
    {
    }

    protected override IEnumerable<IPort> GetItems(TOwner owner)
    {
      return owner.Ports;
    }
  }
}
