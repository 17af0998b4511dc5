/*
 * Maps keys to values and answers DefaultValue for any key that was never stored. The key equal to
 * default(K) (null, or 0 for an int key) never reaches the dictionary; it is held in its own
 * field, so null can act as a key even though Dictionary<K, V> rejects null keys.
 */
using System;
using System.Collections.Generic;

namespace zaldaNia.Canvas.Model
{
    public class DefaultKeyMap<K, V> : IRemovableMap<K, V>
    {
        private readonly IDictionary<K, V> dictionary;
        /// <summary>
        /// Value for the default(K) key. It starts as default(V), not DefaultValue, and only Clear
        /// or RemoveValue on that key copies DefaultValue into it.
        /// </summary>
        private V defaultKeyValue;
        private V defaultValue;

        public IEnumerable<KeyValuePair<K, V>> Entries
        {
            get
            {
                return dictionary;
            }
        }

        public V DefaultValue
        {
            get { return defaultValue; }
            // Setting this later does not change a value already held for the default(K) key.
            set { defaultValue = value; }
        }

        public DefaultKeyMap() : this(new Dictionary<K, V>(EqualityComparer<K>.Default))
        {
        }

      public DefaultKeyMap(IDictionary<K, V> dictionary)
      {
        this.dictionary = dictionary;
      }

      public virtual void Clear()
      {
        this.defaultKeyValue = this.defaultValue;
        this.dictionary.Clear();
      }

      private void SetValue(K item, V value)
      {
        if (EqualityComparer<K>.Default.Equals(item, default(K)))
        {
          this.defaultKeyValue = value;
        }
        else
        {
          this.dictionary[item] = value;
        }
      }

      public void RemoveValue(K item)
      {
        if (EqualityComparer<K>.Default.Equals(item, default(K)))
        {
          this.defaultKeyValue = this.defaultValue;
        }
        else
        {
          this.dictionary.Remove(item);
        }
      }

      public V this[K key]
      {
        get
        {
          return this.GetValue(key);
        }
        set
        {
          this.SetValue(key, value);
        }
      }

      private V GetValue(K item)
      {
        if (!EqualityComparer<K>.Default.Equals(item, default(K)))
        {          
          V value;
          if (this.dictionary.TryGetValue(item, out value))
          {
            return value;
          }
          else
          {
            // A missing key reads as DefaultValue and adds nothing to the dictionary.
            return this.defaultValue;
          }
        }
        return this.defaultKeyValue;
      }
    }
}
