// Stand-in for the platform's settings store: keeps the values set in memory, one layer for every context; an entry never set has the default of its SettingsEntry attribute; a live property of an entry follows the values set. An entry is a property or a field of its key class.
// Indexed entries keep their values under their keys. Indexed keys have instances, each under its index with the entries set on it; each change is told on Changed.
// A nested transaction is a store that starts as a copy; a diff script of two stores replays the changes between them
// onto another store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public class SettingsStore : ISettingsStore, IContextBoundSettingsStoreLive
  {
    private readonly Dictionary<MemberInfo, object> myValues = new Dictionary<MemberInfo, object>();

    private readonly List<KeyValuePair<MemberInfo, Action<object>>> myFollowers = new List<KeyValuePair<MemberInfo, Action<object>>>();

    public IContextBoundSettingsStore BindToContextTransient(ContextRange contextRange) => this;

    public IContextBoundSettingsStoreLive BindToContextLive(Lifetime lifetime, ContextRange contextRange) => this;

    public IProperty<TValue> GetValueProperty2<TKey, TValue>(Lifetime lifetime, Expression<Func<TKey, TValue>> entry, ApartmentForNotifications apartment)
    {
      var property = new Property<TValue>(lifetime, GetEntry(entry).Name);
      property.Value = GetValue(entry);
      var follower = new KeyValuePair<MemberInfo, Action<object>>(GetEntry(entry), value => property.Value = (TValue) value);
      lock (myValues)
        myFollowers.Add(follower);
      lifetime.OnTermination(() =>
      {
        lock (myValues)
          myFollowers.Remove(follower);
      });
      // A value set on the property is the entry's from then on.
      property.Change.Advise(lifetime, (TValue value) =>
      {
        if (!Equals(GetValue(entry), value))
          SetValue(entry, value);
      });
      return property;
    }

    public TValue GetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry)
    {
      var property = GetEntry(entry);
      lock (myValues)
      {
        object value;
        if (myValues.TryGetValue(property, out value))
          return (TValue) value;
      }
      // A null default of a value type is the type's default value; an enum's default may be given as its number.
      return (TValue) DefaultOf(property);
    }

    public void SetValue<TKey, TValue>(Expression<Func<TKey, TValue>> entry, TValue value)
    {
      var property = GetEntry(entry);
      KeyValuePair<MemberInfo, Action<object>>[] followers;
      lock (myValues)
      {
        myValues[property] = value;
        followers = myFollowers.ToArray();
      }
      foreach (var follower in followers)
        if (follower.Key == property)
          follower.Value(value);
      Fire(property.DeclaringType, SettingsChangeType.Update, null, property.Name);
    }

    private readonly Signal<SettingsStoreChangeArgs> myChanged = new Signal<SettingsStoreChangeArgs>();

    // The instances of each indexed key class, in the order defined: the index and the entries set on the instance.
    private readonly Dictionary<Type, List<KeyValuePair<object, Dictionary<MemberInfo, object>>>> myInstances =
      new Dictionary<Type, List<KeyValuePair<object, Dictionary<MemberInfo, object>>>>();

    public ISignal<SettingsStoreChangeArgs> Changed => myChanged;

    public SettingsSchema Schema { get; } = new SettingsSchema();

    public TKeyClass GetKey<TKeyClass>(SettingsOptimization optimization, IDictionary<SettingsKey, object> keyIndices)
    {
      lock (myValues)
        return Materialize<TKeyClass>(Find(typeof(TKeyClass), IndexOf(typeof(TKeyClass), keyIndices)));
    }

    public void SetKey<TKeyClass>(SettingsKey key, TKeyClass value, IDictionary<SettingsKey, object> keyIndices, SettingsOptimization optimization)
    {
      var index = IndexOf(key.SettingsKeyClassClrType, keyIndices);
      lock (myValues)
      {
        var entries = Find(key.SettingsKeyClassClrType, index) ?? Define(key.SettingsKeyClassClrType, index);
        foreach (var entry in Entries(key.SettingsKeyClassClrType))
          entries[entry] = entry is FieldInfo field ? field.GetValue(value) : ((PropertyInfo) entry).GetValue(value);
      }
      Fire(key.SettingsKeyClassClrType, SettingsChangeType.Update, index, null);
    }

    public void CreateIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices)
    {
      var index = IndexOf(key.SettingsKeyClassClrType, keyIndices);
      lock (myValues)
      {
        if (Find(key.SettingsKeyClassClrType, index) != null)
          return;
        Define(key.SettingsKeyClassClrType, index);
      }
      Fire(key.SettingsKeyClassClrType, SettingsChangeType.Add, index, null);
    }

    public void DeleteIndexedKey(SettingsIndexedKey key, IDictionary<SettingsKey, object> keyIndices)
    {
      var index = IndexOf(key.SettingsKeyClassClrType, keyIndices);
      lock (myValues)
        if (!myInstances.TryGetValue(key.SettingsKeyClassClrType, out var instances) || instances.RemoveAll(instance => Equals(instance.Key, index)) == 0)
          return;
      Fire(key.SettingsKeyClassClrType, SettingsChangeType.Delete, index, null);
    }

    public IEnumerable<Pair<TIndex, TKeyClass>> EnumIndexedKeys<TIndex, TKeyClass>(IDictionary<SettingsKey, object> parentKeyIndices, SettingsOptimization optimization)
    {
      lock (myValues)
        return myInstances.TryGetValue(typeof(TKeyClass), out var instances)
          ? instances.Select(instance => new Pair<TIndex, TKeyClass>((TIndex) instance.Key, Materialize<TKeyClass>(instance.Value))).ToList()
          : new List<Pair<TIndex, TKeyClass>>();
    }

    // The values of each indexed entry under their keys, in the order written.
    private readonly Dictionary<MemberInfo, Dictionary<object, object>> myIndexedValues = new Dictionary<MemberInfo, Dictionary<object, object>>();

    public IDictionary<object, object> EnumIndexedValues(SettingsIndexedEntry entry)
    {
      lock (myValues)
        return myIndexedValues.TryGetValue(entry.Member, out var values) ? new Dictionary<object, object>(values) : new Dictionary<object, object>();
    }

    public void SetIndexedValue(SettingsIndexedEntry entry, object index, object value)
    {
      lock (myValues)
      {
        if (!myIndexedValues.TryGetValue(entry.Member, out var values))
          myIndexedValues[entry.Member] = values = new Dictionary<object, object>();
        values[index] = value;
      }
      Fire(entry.Member.DeclaringType, SettingsChangeType.Update, null, entry.Member.Name);
    }

    public void RemoveIndexedValue(SettingsIndexedEntry entry, object index)
    {
      lock (myValues)
        if (!myIndexedValues.TryGetValue(entry.Member, out var values) || !values.Remove(index))
          return;
      Fire(entry.Member.DeclaringType, SettingsChangeType.Update, null, entry.Member.Name);
    }

    /// <summary>The object that the steps of a diff script are run under.</summary>
    public SettingsMountingPointsTransaction MountingPointsTransaction { get; } = new SettingsMountingPointsTransaction();

    /// <summary>A store of its own that starts with the values of this one (a nested transaction's).</summary>
    internal SettingsStore Copy()
    {
      var copy = new SettingsStore();
      lock (myValues)
      {
        foreach (var value in myValues)
          copy.myValues[value.Key] = value.Value;
        foreach (var instances in myInstances)
          copy.myInstances[instances.Key] = instances.Value
            .Select(instance => new KeyValuePair<object, Dictionary<MemberInfo, object>>(instance.Key, new Dictionary<MemberInfo, object>(instance.Value))).ToList();
        foreach (var values in myIndexedValues)
          copy.myIndexedValues[values.Key] = new Dictionary<object, object>(values.Value);
      }
      return copy;
    }

    /// <summary>The steps that make a store of the clean one's values into one of the dirty one's: each writes or removes
    /// one value, or defines, rewrites or deletes one instance of an indexed key, in the store it is run on.</summary>
    internal static List<Action<SettingsStore, bool>> Diff(SettingsStore clean, SettingsStore dirty)
    {
      var steps = new List<Action<SettingsStore, bool>>();
      lock (clean.myValues)
      lock (dirty.myValues)
      {
        foreach (var value in dirty.myValues.Where(value => !clean.myValues.TryGetValue(value.Key, out var old) || !Equals(old, value.Value)).ToList())
          steps.Add((store, notify) => store.WriteValue(value.Key, value.Value, notify));
        foreach (var member in clean.myValues.Keys.Where(member => !dirty.myValues.ContainsKey(member)).ToList())
          steps.Add((store, notify) => store.WriteValue(member, null, notify, true));
        foreach (var keyClass in clean.myInstances.Keys.Union(dirty.myInstances.Keys).ToList())
        {
          var before = clean.myInstances.TryGetValue(keyClass, out var b) ? b : new List<KeyValuePair<object, Dictionary<MemberInfo, object>>>();
          var after = dirty.myInstances.TryGetValue(keyClass, out var a) ? a : new List<KeyValuePair<object, Dictionary<MemberInfo, object>>>();
          foreach (var instance in after)
          {
            var old = before.FirstOrDefault(o => Equals(o.Key, instance.Key)).Value;
            if (old == null || old.Count != instance.Value.Count || old.Any(entry => !instance.Value.TryGetValue(entry.Key, out var v) || !Equals(v, entry.Value)))
            {
              var entries = new Dictionary<MemberInfo, object>(instance.Value);
              steps.Add((store, notify) => store.WriteInstance(keyClass, instance.Key, entries, notify));
            }
          }
          foreach (var instance in before.Where(o => after.All(n => !Equals(n.Key, o.Key))).ToList())
            steps.Add((store, notify) => store.WriteInstance(keyClass, instance.Key, null, notify));
        }
        foreach (var member in clean.myIndexedValues.Keys.Union(dirty.myIndexedValues.Keys).ToList())
        {
          var before = clean.myIndexedValues.TryGetValue(member, out var b) ? b : new Dictionary<object, object>();
          var after = dirty.myIndexedValues.TryGetValue(member, out var a) ? new Dictionary<object, object>(a) : new Dictionary<object, object>();
          if (before.Count != after.Count || before.Any(value => !after.TryGetValue(value.Key, out var v) || !Equals(v, value.Value)))
            steps.Add((store, notify) => store.WriteIndexedValues(member, after, notify));
        }
      }
      return steps;
    }

    private void WriteValue(MemberInfo member, object value, bool notify, bool remove = false)
    {
      KeyValuePair<MemberInfo, Action<object>>[] followers;
      lock (myValues)
      {
        if (remove)
          myValues.Remove(member);
        else
          myValues[member] = value;
        followers = myFollowers.ToArray();
      }
      if (!notify)
        return;
      var current = remove ? member.GetCustomAttribute<SettingsEntryAttribute>().DefaultValue : value;
      foreach (var follower in followers)
        if (follower.Key == member)
          follower.Value(current);
      Fire(member.DeclaringType, SettingsChangeType.Update, null, member.Name);
    }

    private void WriteInstance(Type keyClass, object index, Dictionary<MemberInfo, object> entries, bool notify)
    {
      SettingsChangeType change;
      lock (myValues)
      {
        if (!myInstances.TryGetValue(keyClass, out var instances))
          myInstances[keyClass] = instances = new List<KeyValuePair<object, Dictionary<MemberInfo, object>>>();
        var existing = instances.RemoveAll(instance => Equals(instance.Key, index)) > 0;
        if (entries != null)
          instances.Add(new KeyValuePair<object, Dictionary<MemberInfo, object>>(index, new Dictionary<MemberInfo, object>(entries)));
        change = entries == null ? SettingsChangeType.Delete : existing ? SettingsChangeType.Update : SettingsChangeType.Add;
      }
      if (notify)
        Fire(keyClass, change, index, null);
    }

    private void WriteIndexedValues(MemberInfo member, Dictionary<object, object> values, bool notify)
    {
      lock (myValues)
        myIndexedValues[member] = new Dictionary<object, object>(values);
      if (notify)
        Fire(member.DeclaringType, SettingsChangeType.Update, null, member.Name);
    }

    private static object IndexOf(Type keyClass, IDictionary<SettingsKey, object> keyIndices) =>
      keyIndices.First(pair => pair.Key.SettingsKeyClassClrType == keyClass).Value;

    private Dictionary<MemberInfo, object> Find(Type keyClass, object index) =>
      myInstances.TryGetValue(keyClass, out var instances) ? instances.FirstOrDefault(instance => Equals(instance.Key, index)).Value : null;

    private Dictionary<MemberInfo, object> Define(Type keyClass, object index)
    {
      if (!myInstances.TryGetValue(keyClass, out var instances))
        myInstances[keyClass] = instances = new List<KeyValuePair<object, Dictionary<MemberInfo, object>>>();
      var entries = new Dictionary<MemberInfo, object>();
      instances.Add(new KeyValuePair<object, Dictionary<MemberInfo, object>>(index, entries));
      return entries;
    }

    private static IEnumerable<MemberInfo> Entries(Type keyClass) =>
      keyClass.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(member => (member is FieldInfo || member is PropertyInfo) && member.IsDefined(typeof(SettingsEntryAttribute), false));

    /// <summary>An object of the key class with the entries set, and the defaults of the others.</summary>
    private static TKeyClass Materialize<TKeyClass>(Dictionary<MemberInfo, object> entries)
    {
      var key = Activator.CreateInstance<TKeyClass>();
      foreach (var entry in Entries(typeof(TKeyClass)))
      {
        object value = null;
        if (entries == null || !entries.TryGetValue(entry, out value))
          value = DefaultOf(entry);
        if (entry is FieldInfo field)
          field.SetValue(key, value);
        else
          ((PropertyInfo) entry).SetValue(key, value);
      }
      return key;
    }

    /// <summary>The default of the entry, of the entry's type: a null default of a value type is the type's default, and an
    /// enum's default may be given as its number.</summary>
    internal static object DefaultOf(MemberInfo entry)
    {
      var type = entry is FieldInfo field ? field.FieldType : ((PropertyInfo) entry).PropertyType;
      var value = entry.GetCustomAttribute<SettingsEntryAttribute>()?.DefaultValue;
      var underlying = Nullable.GetUnderlyingType(type) ?? type;
      if (value == null)
        return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
      if (underlying.IsEnum && !underlying.IsInstanceOfType(value))
        return Enum.ToObject(underlying, value);
      return value;
    }

    /// <summary>The settings of a plain key (no index): those set, and the defaults of the others.</summary>
    internal TKeyClass GetPlainKey<TKeyClass>()
    {
      lock (myValues)
        return Materialize<TKeyClass>(Entries(typeof(TKeyClass)).Where(myValues.ContainsKey).ToDictionary(entry => entry, entry => myValues[entry]));
    }

    /// <summary>Takes the entry back to its default.</summary>
    internal void ResetValue(LambdaExpression entry) => WriteValue(GetEntry(entry), null, true, true);

    /// <summary>The indices of the instances of the indexed key class, in the order defined.</summary>
    internal IList<object> EnumIndices(Type keyClass)
    {
      lock (myValues)
        return myInstances.TryGetValue(keyClass, out var instances) ? instances.Select(instance => instance.Key).ToList() : new List<object>();
    }

    private void Fire(Type keyClass, SettingsChangeType changeType, object index, string entry) =>
      myChanged.Fire(new SettingsStoreChangeArgs(
        new[] {new SettingsStoreChangeArgs.TypeWiseChange(keyClass, new SettingsStoreChangeArgs.SettingsKeyInstance(changeType, index,
          entry == null ? new SettingsStoreChangeArgs.EntryChange[0] : new[] {new SettingsStoreChangeArgs.EntryChange(new SettingsStoreChangeArgs.SettingsEntryName(entry))}))},
        changeType == SettingsChangeType.Delete ? new[] {index.ToString()} : new string[0]));

    private static MemberInfo GetEntry(LambdaExpression entry)
    {
      var property = (entry.Body as MemberExpression)?.Member;
      if (!(property is PropertyInfo || property is FieldInfo) || property.GetCustomAttribute<SettingsEntryAttribute>() == null)
        throw new ArgumentException("Not a settings entry: " + entry);
      return property;
    }
  }
}
