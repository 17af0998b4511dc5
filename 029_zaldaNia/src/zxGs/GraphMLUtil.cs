using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.GraphML;

namespace zxGs {
  /// <summary>
  /// Map implementation for type based dictionaries.
  /// </summary>
  /// <remarks>
  /// Note that this class does <em>not</em> perform polymorphic type checks.
  /// So a lookup for a type T will only return a mapped value whose 
  /// runtime type matches T <em>exactly</em>. If a lookup for a sub-class S
  /// where no mapping for S exists but the super-type T is mapped in either
  /// instance, null will be returned (null must not have been mapped explicitly). 
  /// </remarks>
  public sealed class TypeMap : VxaX {
    private readonly IDictionary<Type, object> backingMap;

    /// <summary>
    /// Creates an empty <see cref="TypeMap"/> instance.
    /// </summary>
    public TypeMap() : this(new Dictionary<Type, object>()) {
    }

    /// <summary>
    /// Creates a <see cref="TypeMap"/> instance that uses the given backing map.
    /// </summary>
    /// <param name="map">The backing map.</param>
    public TypeMap([Fxfb] IDictionary<Type, object> map) {
      // The backing map is used directly rather than copied, so outside changes to it show up in
      // lookups.
      if (map == null) {
        throw new ArgumentNullException("map");
      }
      backingMap = map;
    }

    /// <summary>
		/// Adds the mapping for the <paramref name="type"/> to <paramref name="value"/>.
    /// </summary>
    /// <param name="type">The type for which a mapping must be added.</param>
    /// <param name="value">The value that is mapped by the type.</param>
    public void kVEw(
        [Fxfb] Type type, 
        [CanBeNull] object value) {
      // A null value is stored as an explicit mapping, so a later presence check returns true
      // while a lookup still gives null.
      if (value != null) {
        // The check accepts subtypes of the key type, but lookups themselves are exact and never
        // fall back to a base type.
        if (type.IsInstanceOfType(value)) {
          backingMap[type] = value;
        } else {
          throw new ArgumentException("Value not of type!");
        }
      } else {
        backingMap[type] = null;
      }
    }

    /// <summary>
    /// Returns the mapped value for the item of type <paramref name="type"/> if the map has such a mapping. 
    /// </summary>
    /// <param name="type">The type for which a mapping is defined.</param>
    /// <returns>The mapped value or null if no value is specified for type <paramref name="type"/>.</returns>
    public object Lookup(Type type) {
      object value;
      // A missing key and a key mapped to null both return null; use the presence check to tell
      // them apart.
      backingMap.TryGetValue(type, out value);
      return value;
    }

    /// <summary>
    /// Returns whether the map currently contains a mapping for type <paramref name="type"/>.
    /// </summary>
    /// <param name="type">The type to check for.</param>
    /// <returns>True if the map contains a mapping for <paramref name="type"/>, false otherwise.</returns>
    public bool PVEx([Fxfb] Type type) {
      return backingMap.ContainsKey(type);
    }

    /// <summary>
    /// Removes any mapping for type <paramref name="type"/>.
    /// </summary>
    /// <param name="type">The type whose mapping shall be removed.</param>
    public void Remove([Fxfb] Type type) {
      backingMap.Remove(type);
    }
  }
}
