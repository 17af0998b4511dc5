using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Default implementation of <see cref="IObservableCollection{T}"/>.
  /// </summary>
  /// <remarks>
  /// This class is basically a wrapper around an <see cref="System.Collections.Generic.ICollection{T}"/>. By default, an instance of
  /// <see cref="List{T}"/> is used.
  /// </remarks>
  /// <typeparam name="T">The type of the elements contained in this collection.</typeparam>
  public class DefaultCollectionModel<T> : IObservableCollection<T>
  {
    /// <summary>
    /// All change events depend on changes going through this wrapper. Editing the collection
    /// returned by GetItems raises no events.
    /// </summary>
    internal readonly ICollection<T> items;

    /// <inheritdoc/>
    public void Add(T item)
    {
      items.Add(item);
      OnItemAdded(item);
    }

    /// <inheritdoc/>
    public virtual void Clear()
    {
      var list = items as List<T>;
      if (list != null)
      {
        // The list is emptied from the end, so each RemoveAt shifts no elements. Listeners get
        // ItemRemoved in reverse order and see the item already gone.
        var i = list.Count - 1;
        while (i >= 0)
        {
          var item = list[i];
          list.RemoveAt(i);
          OnItemRemoved(item);
          i--;
        }
      }
      else
      {
        var linkedList = items as LinkedList<T>;
        if (linkedList != null)
        {
          while (linkedList.Count > 0)
          {
            var node = linkedList.First;
            linkedList.Remove(node);
            OnItemRemoved(node.Value);
          }
        }
        else
        {
          // For other collection types a snapshot is taken first, so removal does not change the
          // sequence being walked. With duplicate items, each copy is removed and reported on its
          // own.
          var array = new T[items.Count];
          items.CopyTo(array, 0);
          var index = 0;
          while (index < array.Length)
          {
            var item = array[index];
            items.Remove(item);
            OnItemRemoved(item);
            index++;
          }
        }
      }
    }

    /// <inheritdoc/>
    public bool Contains(T item)
    {
      return items.Contains(item);
    }

    /// <inheritdoc/>
    public void CopyTo(T[] array, int arrayIndex)
    {
      items.CopyTo(array, arrayIndex);
    }

    /// <inheritdoc/>
    public virtual bool Remove(T item)
    {
      // An item that is not present raises no event.
      var result = items.Remove(item);
      if (result)
      {
        OnItemRemoved(item);
      }
      return result;
    }

    /// <inheritdoc/>
    public int Count
    {
      get { return items.Count; }
    }

    /// <inheritdoc/>
    public bool IsReadOnly
    {
      get { return items.IsReadOnly; }
    }

    /// <inheritdoc/>
    public IEnumerator<T> GetEnumerator()
    {
      return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return items.GetEnumerator();
    }

    /// <summary>
    /// Creates a new instance whose elements are stored in a <see cref="List{T}"/>.
    /// </summary>
    public DefaultCollectionModel() : this(new List<T>())
    {
    }

    /// <summary>
    /// Creates a new instance wrapping the specified collection.
    /// </summary>
    public DefaultCollectionModel(ICollection<T> items)
    {
      this.items = items;
    }


    /// <summary>
    /// Returns the wrapped collection object.
    /// </summary>
    public ICollection<T> GetItems()
    {
      return items;
    }


    /// <summary>
    /// This method needs to be called everytime an item is changed to notify all listeners.
    /// </summary>
    /// <seealso cref="ItemChanged"/>
    public void PublishItemChanged(T item)
    {
      // Items not in the collection are ignored, so listeners get change events only for members.
      if (items.Contains(item))
        OnItemChanged(item);
    }

    #region OnChanged methods

    /// <summary>
    /// Raises the <see cref="ItemChanged"/> event.
    /// </summary>
    /// <param name="item">the item that has changed.</param>
    /// <see cref="PublishItemChanged"/>
    protected virtual void OnItemChanged(T item)
    {
      // The delegate is copied before the null check, so a handler removed between the check and
      // the call does not cause a null dereference.
      var temp = ItemChanged;
      if (temp != null)
      {
        temp(this, new ItemEventArgs<T>(item));
      }
    }

    /// <summary>
    /// Raises the <see cref="ItemRemoved"/> event.
    /// </summary>
    /// <param name="item">the item that has been removed.</param>
    protected virtual void OnItemRemoved(T item)
    {
      var temp = ItemRemoved;
      if (temp != null)
      {
        temp(this, new ItemEventArgs<T>(item));
      }
    }

    /// <summary>
    /// Raises the <see cref="ItemAdded"/> event.
    /// </summary>
    /// <param name="item">the item that has been added.</param>
    protected virtual void OnItemAdded(T item)
    {
      var temp = ItemAdded;
      if (temp != null)
      {
        temp(this, new ItemEventArgs<T>(item));
      }
    }

    #endregion

    #region IObservableCollection Members

    /// <summary>
    /// Occurs when an item has been added.
    /// </summary>
    /// <seealso cref="OnItemAdded"/>
    public event SelectionChangedHandler<T> ItemAdded;

    /// <summary>
    /// Occurs when an item has been removed.
    /// </summary>
    /// <seealso cref="OnItemRemoved"/>
    public event SelectionChangedHandler<T> ItemRemoved;

    /// <summary>
    /// Occurs when an item has been changed.
    /// </summary>
    /// <seealso cref="OnItemChanged"/>
    public event SelectionChangedHandler<T> ItemChanged;

    #endregion


    /// <inheritdoc/>
    public override string ToString()
    {
      return "DefaultCollectionModel[" + items + "]";
    }
  }
}
