// Stand-in for the platform's comparers made of a function.
using System;
using System.Collections.Generic;

namespace JetBrains.Util.Collections
{
  public static class Comparer
  {
    public static IComparer<T> Create<T>(Func<T, T, int> compare) => Comparer<T>.Create(new Comparison<T>(compare));

    /// <summary>Compares the items by their keys.</summary>
    public static IComparer<T> Create<T, TKey>(Func<T, TKey> key) => Comparer<T>.Create((a, b) => Comparer<TKey>.Default.Compare(key(a), key(b)));
  }
}
