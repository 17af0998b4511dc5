// Stand-in for the platform's accessor of a setting that maps each index of an indexed key to a set of values (kept as
// an indexed entry of the values, each set to true). The stand-in's store keeps one indexed entry's values for all of its
// key's instances, so each value is kept under the pair of the key's index and the value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Application.DataContext;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public sealed class OneToSetSettingAccessor<TKeyClass, TIndex, TValue>
  {
    private readonly IContextBoundSettingsStore myStore;
    private readonly SettingsIndexedEntry myEntry;

    private OneToSetSettingAccessor(IContextBoundSettingsStore store, SettingsIndexedEntry entry)
    {
      myStore = store;
      myEntry = entry;
    }

    public static OneToSetSettingAccessor<TKeyClass, TIndex, TValue> Create(ISettingsStore store, IDataContext context,
      Expression<Func<TKeyClass, IIndexedEntry<TValue, bool>>> entry)
    {
      var bound = store.BindToContextTransient(ContextRange.Smart(context));
      return new OneToSetSettingAccessor<TKeyClass, TIndex, TValue>(bound, bound.Schema.GetIndexedEntry(entry));
    }

    private IEnumerable<Pair<TIndex, TValue>> Pairs() => myStore.EnumIndexedValues(myEntry).Keys.OfType<Pair<TIndex, TValue>>().ToList();

    /// <summary>The values of the index; none when it has none.</summary>
    public IEnumerable<TValue> GetValues(TIndex index) => Pairs().Where(pair => Equals(pair.First, index)).Select(pair => pair.Second).ToList();

    /// <summary>Adds the values to the index's set.</summary>
    public void Add(TIndex index, params TValue[] values)
    {
      foreach (var value in values)
        myStore.SetIndexedValue(myEntry, new Pair<TIndex, TValue>(index, value), true);
    }

    public void Remove(TIndex index, TValue value) => myStore.RemoveIndexedValue(myEntry, new Pair<TIndex, TValue>(index, value));

    /// <summary>Drops the index's whole set.</summary>
    public void RemoveIndex(TIndex index)
    {
      foreach (var pair in Pairs().Where(pair => Equals(pair.First, index)))
        myStore.RemoveIndexedValue(myEntry, pair);
    }

    /// <summary>Drops every index's set.</summary>
    public void Clear()
    {
      foreach (var pair in Pairs())
        myStore.RemoveIndexedValue(myEntry, pair);
    }

    /// <summary>The indices that have values.</summary>
    public IEnumerable<TIndex> GetIndicesWithValues() => Pairs().Select(pair => pair.First).Distinct().ToList();
  }
}
