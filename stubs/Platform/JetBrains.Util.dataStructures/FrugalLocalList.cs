// Stand-in for the platform's frugal list kept in a local variable: a struct list that makes its storage only once an
// item is added.
using System.Collections.Generic;

namespace JetBrains.Util.dataStructures
{
  public struct FrugalLocalList<T>
  {
    private List<T> myItems;

    /// <summary>A list of the one item.</summary>
    public static FrugalLocalList<T> Of(T item)
    {
      var list = new FrugalLocalList<T>();
      list.Add(item);
      return list;
    }

    public int Count => myItems?.Count ?? 0;

    public T this[int index] => myItems != null ? myItems[index] : throw new System.ArgumentOutOfRangeException(nameof(index));

    public void Add(T item) => (myItems ?? (myItems = new List<T>())).Add(item);

    public void AddRange(IEnumerable<T> items)
    {
      foreach (var item in items)
        Add(item);
    }

    public bool IsEmpty => Count == 0;

    /// <summary>The first item; throws when there is none.</summary>
    public T First() => myItems != null && myItems.Count > 0 ? myItems[0] : throw new System.InvalidOperationException("The list is empty.");

    /// <summary>Calls the action with the state for each item.</summary>
    public void ForEach<TState>(TState state, System.Action<TState, T> action)
    {
      foreach (var item in this)
        action(state, item);
    }

    /// <summary>The items, as they are now.</summary>
    public IEnumerable<T> AsEnumerable() => myItems == null ? new List<T>() : new List<T>(myItems);

    public List<T>.Enumerator GetEnumerator() => (myItems ?? new List<T>()).GetEnumerator();
  }
}
