/*
 * Settings key that maps each string index to a set of ints, stored as an int-indexed bool entry,
 * together with static checks run against a given store. Each check builds its own accessor over
 * the store's empty data context and throws InvalidOperationException on the first mismatch. All
 * checks write under the same indices "foo" and "bar" in the same store and never clean up, so
 * each assumes those indices start with no values. Run one after another on one store, a check can
 * read leftovers from an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Reflection;

namespace JetBrains.TestFramework.Components.Settings
{
  [SettingsIndexedKey(typeof(TestSettingsRoot), "OneToSetMap", typeof(string))]
  public class TestOneToSetMapSetting
  {
    [SettingsIndexedEntry("Values")]
    public IIndexedEntry<int, bool> Values;

    public static void AssertGetWithoutSet(ISettingsStore store)
    {
      // The accessor addresses the Values entry of this key, with string indices and int set
      // members.
      var accessor = OneToSetSettingAccessor<TestOneToSetMapSetting, string, int>.Create(store, store.DataContexts.Empty, setting => setting.Values);
      var collection = new JetHashSet<int>(accessor.GetValues("foo"));
      // This only passes on a store where nothing has been added under "foo".
      if (collection.Any())
        throw new InvalidOperationException("Expected empty");
    }

    public static void AssertSetGet(ISettingsStore store)
    {
      var accessor = OneToSetSettingAccessor<TestOneToSetMapSetting, string, int>.Create(store, store.DataContexts.Empty, setting => setting.Values);
      var values = new JetHashSet<int>(new[] { 1, 2, 3 });
      // Adds 1, 2 and 3 under "foo"; the second Add below must append to this set, not replace it.
      accessor.Add("foo", values.ToArray());

      var actual = new JetHashSet<int>(accessor.GetValues("foo"));
      if (!values.SetEquals(actual))
        throw new InvalidOperationException("Initial read mismatched");

      accessor.Add("foo", new[] { 4 });
      // The expected set becomes {1, 2, 3, 4}, matching the stored set only if 4 was appended.
      values.Add(4);
      actual = new JetHashSet<int>(accessor.GetValues("foo"));
      if (!values.SetEquals(actual))
        throw new InvalidOperationException("Read after append mismatched");
    }

    public static void AssertRemoveOne(ISettingsStore store)
    {
      var accessor = OneToSetSettingAccessor<TestOneToSetMapSetting, string, int>.Create(store, store.DataContexts.Empty, setting => setting.Values);
      var values = new JetHashSet<int>(new[] { 1, 2, 3 });
      accessor.Add("foo", values.ToArray());
      // Takes one member out of the set: {1, 2, 3} becomes {1, 3}.
      accessor.Remove("foo", 2);
      values.Remove(2);
      var actual = new JetHashSet<int>(accessor.GetValues("foo"));
      // Because actual is a set, equal counts plus "every read value is expected" amount to set
      // equality.
      if (values.Count != actual.Count)
        throw new InvalidOperationException("Read count mismatched");
      if (actual.Any(i => !values.Contains(i)))
        throw new InvalidOperationException("Read values mismatched");
    }

    public static void AssertRemoveIndex(ISettingsStore store)
    {
      var accessor = OneToSetSettingAccessor<TestOneToSetMapSetting, string, int>.Create(store, store.DataContexts.Empty, setting => setting.Values);
      var values = new JetHashSet<int>(new[] { 1, 2, 3 });
      accessor.Add("foo", values.ToArray());
      accessor.Add("bar", values.ToArray());
      // Drops the whole "foo" index; "bar" must keep {1, 2, 3}.
      accessor.RemoveIndex("foo");

      var enumerable = accessor.GetValues("foo");
      if (enumerable.Any())
        throw new InvalidOperationException("RemoveIndex error");

      var actual = new JetHashSet<int>(accessor.GetValues("bar"));
      if (values.Count != actual.Count)
        throw new InvalidOperationException("Read count mismatched");
      if (actual.Any(i => !values.Contains(i)))
        throw new InvalidOperationException("Read values mismatched");
    }

    public static void AssertKeys(ISettingsStore store)
    {
      var accessor = OneToSetSettingAccessor<TestOneToSetMapSetting, string, int>.Create(store, store.DataContexts.Empty, setting => setting.Values);
      accessor.Add("foo", new[] { 1, 2, 3 });
      accessor.Add("bar", new[] { 31 });
      // Both indices with values must be listed after the two Adds.
      var keys = accessor.GetIndicesWithValues().ToList();
      if (!keys.Contains("foo"))
        throw new InvalidOperationException("Keys mismatched");
      if (!keys.Contains("bar"))
        throw new InvalidOperationException("Keys mismatched");

      // Clear must leave no index with values.
      accessor.Clear();
      if (accessor.GetIndicesWithValues().Any())
        throw new InvalidOperationException("Keys are not cleared");

      accessor.Add("foo", new[] { 1, 2, 3 });
      accessor.Add("bar", new[] { 31 });
      // Removing the only member of "bar" must also drop "bar" from the indices, leaving just
      // "foo", so the count is 1.
      accessor.Remove("bar", 31);
      keys = accessor.GetIndicesWithValues().ToList();
      if (keys.Count != 1)
        throw new InvalidOperationException("Keys count mismatch");

      accessor.Add("foo", new[] { 1, 2, 3 });
      accessor.Add("bar", new[] { 31 });
      // "bar" is back with {31}, so removing the "foo" index leaves only "bar".
      accessor.RemoveIndex("foo");
      keys = accessor.GetIndicesWithValues().ToList();
      if (keys.Count != 1)
        throw new InvalidOperationException("Keys count mismatch");
    }

    public static void AssertInterfaces(ISettingsStore store)
    {
      // Ignores the lifetime and always supplies the empty data context, matching the
      // accessor-based checks.
      Func<Lifetime, DataContexts, IDataContext> defaultContextFunc = (lifetime, contexts) => contexts.Empty;

      var ids = new[] { "one", "two", "three" };
      var keys = ids.Select(s => (IFoo) new Foo(s)).Cast<IFoo>().ToList();

      // Stores true for three Foo keys in the Interfaces entry of TestSettingsKeyA.
      store.SetIndexedValues<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces, ids.Select(s => new Pair<IFoo, bool>(new Foo(s), true)));
      foreach (var key in store.EnumEntryIndices<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces))
      {
        // Found only through Foo's Id-based equality, because the keys read back are not the
        // instances in this list.
        if (!keys.Contains(key))
          throw new InvalidOperationException("Read error");
      }
      if (store.EnumEntryIndices<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces).Count() != 3)
        throw new InvalidOperationException("Add error");
      // A new Foo with Id "one" must remove the stored "one", leaving 2 indices.
      store.RemoveIndexedValue<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces, new Foo("one"));
      if (store.EnumEntryIndices<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces).Count() != 2)
        throw new InvalidOperationException("Remove error");
      // Overwrites the value for "two" in place; reading it back through yet another Foo must give
      // false.
      store.SetIndexedValue<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces, new Foo("two"), false);
      var value = store.GetIndexedValue<TestSettingsKeyA, IFoo, bool>(defaultContextFunc, s => s.Interfaces, new Foo("two"));
      if (value)
        throw new InvalidOperationException("Replace error");
    }
  }
}
