using System;

namespace zaldaNia.Support {
  /// <summary>
  /// A property bag that can contain custom extension properties. 
  /// Properties are accessed by a <see cref="PropertyKey{T}"/>.
  /// </summary>
  public sealed class PropertyBag {
    /// <summary>
    /// Gets the value from this property bag associated with the specified <see cref="PropertyKey{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the key and the returned value.</typeparam>
    /// <param name="key">A <see cref="PropertyKey{T}"/> that represents the property.</param>
    /// <returns>The value, which refernece by or was created for <paramref name="key"/>. If
    /// there is no such an object default value for <c>T</c> will be returned. For reference types
    /// this is <c>null</c>.</returns>
    /// <exception cref="ArgumentNullException">If <c>key</c> is <c>null</c>.</exception>
    public T Get<T>([Support.Annotations.NotNull] PropertyKey<T> key) {
      // Every value is stored wrapped in a holder, so a stored null is a hit here and comes back
      // as null, not as a missing key.
      PropertyValue holder;
      if(dictionary.TryGetValue(key, out holder)) {
        // The cast cannot fail for values written through Set, because Set stores a ValueHolder of
        // the key's own type parameter.
        return (T)holder.GetValue();
      }
      // A missing key gives default(T), so for value types a stored zero and an absent key read
      // alike; use Contains to tell them apart.
      return default(T);
    }

    /// <summary>
    /// Adds a <see cref="PropertyKey{T}"/> with a value to the property bag.
    /// </summary>
    /// <remarks>
    /// If there is already a <see cref="PropertyKey{T}"/> with the specified <paramref name="key"/> the value will replaced.
    /// </remarks>
    /// <typeparam name="T">The type of <see cref="PropertyKey{T}"/> to add.</typeparam>
    /// <param name="key">The <see cref="PropertyKey{T}"/> to add.</param>
    /// <param name="value">The object to use as the <paramref name="value"/>.</param>
    /// <exception cref="ArgumentNullException"><paramref name="key"/> is <see langword="null" />.</exception>
    public void Set<T>([Support.Annotations.NotNull] PropertyKey<T> key, T value) {
      // The indexer replaces any earlier value for the same key, so a duplicate Set never throws.
      dictionary[key] = new ValueHolder<T>(value);
    }

    /// <summary>
    /// Removes the <paramref name="key"/>, if contained in the property bag.
    /// </summary>
    /// <param name="key">The property key to be removed.</param>
    public void RemoveValue<T>([Support.Annotations.NotNull] PropertyKey<T> key) {
      // Removing a key that is not present does nothing.
      dictionary.Remove(key);
    }

    /// <summary>
    /// Determines if this property bag contains the specified <see cref="PropertyKey{T}"/>.
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>true if <see cref="PropertyKey{T}"/> is contained in the property bag.</returns>
    public bool Contains<T>(PropertyKey<T> key) {
      return dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Clears all properties.
    /// </summary>
    public void Clear() {
      dictionary.Clear();
    }

    #region value holder for dict
    private abstract class PropertyValue {
      internal abstract object GetValue();
      internal abstract void Accept(IPropertyVisitor visitor, object key, object[] additional);
    }

    private sealed class ValueHolder<T0> : PropertyValue {
      private readonly T0 value;
      public ValueHolder(T0 value) {
        this.value = value;
      }

      internal override object GetValue() {
        return value;
      }

      internal override void Accept(IPropertyVisitor visitor, object key, object[] additional) {
        // This cast holds because the dictionary is only written by Set, which pairs each key with
        // a holder of the same type argument.
        PropertyKey<T0> typedKey = (PropertyKey<T0>)key;
        visitor.Visit<T0>(typedKey, value, additional);
      }
    }
    #endregion

    /// <summary>
    /// Keys are typed as object so that keys of different value types can share one dictionary;
    /// lookups use the key's own equality.
    /// </summary>
    readonly System.Collections.Generic.Dictionary<object, PropertyValue> dictionary = new System.Collections.Generic.Dictionary<object, PropertyValue>();

    internal interface IPropertyVisitor {
      void Visit<TValue>(PropertyKey<TValue> key, TValue value, object[] additional);
    }

    internal void AcceptVisitor(IPropertyVisitor visitor, params object[] additional) {
      // The visitor must not add or remove entries while this runs, since changing a Dictionary
      // during enumeration throws.
      foreach(System.Collections.Generic.KeyValuePair<object, PropertyValue> it in dictionary) {
        it.Value.Accept(visitor, it.Key, additional);
      }
    }
  }
}
