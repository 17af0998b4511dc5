using System.Collections.Generic;
using System;
using System.Collections;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// A WeakHashMap approximation that avoids using the 
  /// unsupported ConditionalWeakTable. It keeps a
  /// list of weak references to keys, which are checked to be still alive as soon
  /// as changes are made to the Dictionary. 
  /// </summary>
  /// <typeparam name="K">The key type</typeparam>
  /// <typeparam name="V">The value type</typeparam>
  public class WeakKeyMap<K, V> : IRemovableMap<K, V>
  {
    /// <summary>
    /// Default value to be returned when a value is not present in this map.
    /// </summary>
    public V DefaultValue
    {
      get { return defaultValue; }
      set { defaultValue = value; }
    }

    /// <summary>
    /// Keys are wrapped so the dictionary holds only weak references to them; the values themselves
    /// are held strongly until their entry is pruned.
    /// </summary>
    private readonly IDictionary<WeakKey<K>, V> entries;

    /// <summary>
    /// Stores the value for the default key (null for reference types) apart from entries, because
    /// WeakKey cannot wrap it.
    /// </summary>
    private V defaultKeyValue;

    private V defaultValue;

    /// <summary>
    /// Setting a value counts as an access but does not run cleanup; that happens on the next read,
    /// removal or Empty check.
    /// </summary>
    private void SetValue(K key, V value)
    {
      if (Equals(key, default(K)))
        defaultKeyValue = value;
      else
      {
        entries[new WeakKey<K>(key)] = value;
        accessCount++;
      }
    }

    /// <summary>
    /// Number of accesses since the last cleanup; a cleanup runs once this passes cleanupThreshold.
    /// </summary>
    private int accessCount;

    /// <summary>
    /// Starts at 32, doubles while cleanups find little and is halved, never below 32, when they
    /// find a lot.
    /// </summary>
    private int cleanupThreshold = 32;

    /// <summary>
    /// Clears the map and does not execute flush operations due to that.
    /// </summary>
    public virtual void Clear()
    {
      // Resets the default key's value too, so after Clear it reads as DefaultValue like any
      // missing key.
      defaultKeyValue = defaultValue;
      entries.Clear();
      accessCount = 0;
    }

    /// <summary>
    /// Creates a new instance of a <see cref="WeakKeyMap{K, V}"/>.
    /// </summary>
    public WeakKeyMap()
    {
      entries = new Dictionary<WeakKey<K>, V>();
    }

    /// <summary>
    /// Whether or not this table does not have any more entries.
    /// </summary>
    public bool Empty
    {
      // Dead entries are only pruned at a cleanup, so this can return false while every key has
      // already been collected.
      get { accessCount++; CleanupIfNeeded(); return entries.Count == 0; }
    }

    private void CleanupIfNeeded()
    {
      if (accessCount > cleanupThreshold)
      {
        int removedCount = 0;
        // Maps with 16 or fewer entries are never scanned, so up to 16 dead entries can stay.
        if (entries.Count > 16)
        {
          List<KeyValuePair<WeakKey<K>, V>> items = new List<KeyValuePair<WeakKey<K>, V>>();
           
          foreach (KeyValuePair<WeakKey<K>, V> kvp in entries)
          {
            WeakKey<K> key = kvp.Key;
            if (!key.IsAlive())
              items.Add(kvp);
          }
          removedCount = items.Count;
          // Removes the collected pairs after the scan, because the dictionary cannot be changed
          // while it is being enumerated.
          foreach (KeyValuePair<WeakKey<K>, V> kvp in items)
            entries.Remove(kvp);
        }
        // Example: with 100 entries left, fewer than 5 pruned doubles the threshold, more than 50
        // pruned halves it, and anything in between leaves it as it is.
        if (removedCount < entries.Count*0.05)
        {
          // The cap keeps the doubled threshold within int range; the double cast makes the
          // multiplication happen in floating point.
          cleanupThreshold = (int)Math.Min((double)(cleanupThreshold*2), 858993458.8);
        }
        else if (removedCount > entries.Count*0.5)
        {
          cleanupThreshold = Math.Max(cleanupThreshold/2, 32);
        }
        accessCount = 0;
      }
    }

    /// <summary>
    /// Removes an item from the hashmap.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    public void RemoveValue(K item)
    {
      if (Equals(item, default(K)))
        defaultKeyValue = defaultValue;
      else
      {
        entries.Remove(new WeakKey<K>(item));
        accessCount++;
        CleanupIfNeeded();
      }
    }

    private V GetValue(K key)
    {
      // Reading the default key counts as no access and never triggers cleanup.
      if (Equals(key, default(K))) return defaultKeyValue;
      V v;
      if (entries.TryGetValue(new WeakKey<K>(key), out v))
      {
                accessCount++;
                CleanupIfNeeded();
                return v;
      }
      // Missing keys, including ones whose target has been collected but not yet pruned, return
      // DefaultValue; misses do not count as accesses.
      return defaultValue;
    }

    /// <summary>
    /// Gets or sets the value associated with the given key.
    /// </summary>
    /// <param name="key">the key that should be associated with an item</param>
    /// <returns>The item associated with the key, or the <see cref="DefaultValue"/> if there is none.</returns>
    /// <seealso cref="RemoveValue"/>
    public V this[K key]
    {
      get { return GetValue(key); }
      set { SetValue(key, value); }
    }

    /// <summary>
    /// A lookup key that compares by target; the hash is taken when the key is created, so one
    /// entry keeps the same hash after its target dies.
    /// </summary>
    internal struct WeakKey<TTarget>
    {
      private readonly WeakReference reference;

      private readonly int hashCode;

      public WeakKey(TTarget target)
      {
        reference = new WeakReference(target);
        // Throws on a null target, which is why the map handles the default key separately.
        hashCode = target.GetHashCode();
      }

      public TTarget GetTarget()
      {
        return (TTarget)reference.Target;
      }

      public bool IsAlive()
      {
        return reference.IsAlive;
      }

      public bool IsSameTarget(WeakKey<TTarget> other)
      {
        // Two keys whose targets have both been collected compare equal, because both targets read
        // as null.
        return object.Equals(other.GetTarget(), GetTarget());
      }

      public override bool Equals(object obj)
      {
        if (obj.GetType() != typeof(WeakKey<TTarget>))
          return false;
        return IsSameTarget((WeakKey<TTarget>)obj);
      }

      public override int GetHashCode()
      {
        return hashCode;
      }
    }
  }
}
