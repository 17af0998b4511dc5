/*
 * Merges named lists of description properties into display sets: one set per list, plus a main
 * set of Main-flagged properties common to all lists, which is filled only when every list has the
 * same name. The constructor walks the input three times (index by name and Id, flag missing or
 * conflicting Ids, build the sets), so the sequence must be re-enumerable. ToHistoryProperty
 * converts each selection into a set for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Util;
using JetBrains.Util;
namespace JetBrains.dotCover.StandaloneRunner.History
{
  public sealed class DescriptionPropertyCollector
  {
    private readonly IHistoryPropertySet myMainPropertySet;
    private readonly IHistoryPropertySet[] myPropertySets;
    /// <summary>
    /// Keyed case-insensitively by list name and then by property Id, so names that differ only in
    /// case are merged into one map.
    /// </summary>
    private readonly IDictionary<string, IDictionary<Guid, DescriptionPropertyCollector.Data>> myStorage = new Dictionary<string, IDictionary<Guid, DescriptionPropertyCollector.Data>>(StringComparer.InvariantCultureIgnoreCase);
    [NotNull]
    public IHistoryPropertySet MainPropertySet
    {
      get
      {
        return myMainPropertySet;
      }
    }
    [NotNull]
    public IHistoryPropertySet[] PropertySets
    {
      get
      {
        return myPropertySets;
      }
    }
    public DescriptionPropertyCollector([NotNull] IEnumerable<Pair<string, IEnumerable<DescriptionProperty>>> pairs)
    {
      if (pairs == null)
        throw new ArgumentNullException("pairs");
      // First pass: the first property seen for each Id under a name becomes the reference value.
      pairs.ForEach(delegate(Pair<string, IEnumerable<DescriptionProperty>> info)
      {
        IDictionary<Guid, DescriptionPropertyCollector.Data> dictionary;
        if (!myStorage.TryGetValue(info.First, out dictionary))
        {
          dictionary = new Dictionary<Guid, DescriptionPropertyCollector.Data>();
          myStorage.Add(info.First, dictionary);
        }
        foreach (DescriptionProperty property in info.Second)
        {
          if (!dictionary.ContainsKey(property.Id))
          {
            dictionary.Add(property.Id, new DescriptionPropertyCollector.Data(false, property));
          }
        }
      });
      // Second pass: each map was filled from all lists with its name, so missing Ids and
      // conflicts only occur when a name repeats.
      pairs.ForEach(delegate(Pair<string, IEnumerable<DescriptionProperty>> info)
      {
        IDictionary<Guid, DescriptionPropertyCollector.Data> dictionary = this.myStorage[info.First];
        JetHashSet<Guid> missingIds = (from x in dictionary
                                       select x.Key).ToJetHashSet<Guid>();
        foreach (DescriptionProperty property in info.Second)
        {
          Guid id = property.Id;
          missingIds.Remove(id);
          DescriptionPropertyCollector.Data data = dictionary[id];
          // A differing value nulls the entry for good, which marks a conflict while keeping the
          // Foreign flag.
          if (data.Property != null && !data.Property.Value.CleverEquals(property.Value))
          {
            dictionary[id] = new DescriptionPropertyCollector.Data(data.Foreign, null);
          }
        }
        // Ids that this list lacks become Foreign; for example, lists "x"{1,2} and "X"{1} make Id
        // 2 Foreign.
        foreach (Guid missingId in missingIds)
        {
          DescriptionPropertyCollector.Data missingData = dictionary[missingId];
          dictionary[missingId] = new DescriptionPropertyCollector.Data(true, missingData.Property);
        }
      });
      // True for two or more names and also for empty input, which yields no per-list sets and a
      // hidden, empty main set.
      bool different = this.myStorage.Count != 1;
      this.myPropertySets = pairs.Select(delegate(Pair<string, IEnumerable<DescriptionProperty>> info)
      {
        IDictionary<Guid, DescriptionPropertyCollector.Data> dictionary = this.myStorage[info.First];
        IEnumerable<DescriptionProperty> properties = info.Second.Where(delegate(DescriptionProperty x)
        {
          DescriptionPropertyCollector.Data data = dictionary[x.Id];
          // Main properties go here when the names differ or when some list lacks them;
          // conflicting ones (null merged Property) stay here whatever their flags.
          return (different || data.Foreign) && (x.Flags & DescriptionPropertyFlags.Main) != DescriptionPropertyFlags.None || data.Property == null;
        });
        return ToHistoryProperty(different || properties.Any<DescriptionProperty>(), info.First, properties);
      }).ToArray<IHistoryPropertySet>();
      if (different)
      {
        this.myMainPropertySet = ToHistoryProperty(false, null, EmptyArray<DescriptionProperty>.Instance);
        return;
      }
      KeyValuePair<string, IDictionary<Guid, DescriptionPropertyCollector.Data>> single = this.myStorage.First<KeyValuePair<string, IDictionary<Guid, DescriptionPropertyCollector.Data>>>();
      // A property needs presence in every list, equal values and the Main flag; the set is shown
      // only if at least one property qualifies.
      IEnumerable<DescriptionProperty> mainProperties = from x in single.Value.Select(x => x.Value)
                                                        where !x.Foreign && x.Property != null && (x.Property.Flags & DescriptionPropertyFlags.Main) != DescriptionPropertyFlags.None
                                                        select x.Property;
      this.myMainPropertySet = ToHistoryProperty(mainProperties.Any<DescriptionProperty>(), single.Key, mainProperties);
    }
    /// <summary>
    /// Hidden properties are dropped after the caller's selection, so Show can be true while
    /// Properties ends up empty.
    /// </summary>
    [NotNull]
    private static IHistoryPropertySet ToHistoryProperty(bool show, [CanBeNull] string name, [NotNull] IEnumerable<DescriptionProperty> properties)
    {
      if (properties == null)
        throw new ArgumentNullException("properties");
      return new Impl.HistoryPropertySet
      {
        Show = show,
        Name = name,
        Properties = (from x in properties
                      where (x.Flags & DescriptionPropertyFlags.Hidden) == DescriptionPropertyFlags.None
                      select new Impl.HistoryPropertyArray
                      {
                        Name = x.DisplayName,
                        Values = x.DisplayValues,
                        IsArray = ((x.Flags & DescriptionPropertyFlags.Array) != DescriptionPropertyFlags.None || x.DisplayValues.Length != 1)
                      }).ToArray<IHistoryPropertyArray>()
      };
    }
    /// <summary>
    /// Merged state of one Id under one name: Foreign means some list lacks it, and a null Property
    /// means the lists disagree on its value.
    /// </summary>
    private sealed class Data
    {
      public readonly bool Foreign;
      [CanBeNull]
      public readonly DescriptionProperty Property;
      public Data(bool foreign, [CanBeNull] DescriptionProperty property)
      {
        this.Foreign = foreign;
        this.Property = property;
      }
    }
  }
}
