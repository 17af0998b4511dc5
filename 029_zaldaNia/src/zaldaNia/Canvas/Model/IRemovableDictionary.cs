using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Describes a mapping from keys to values whose entries can be removed.
  /// </summary>
  /// <typeparam name="K">The type of the keys.</typeparam>
  /// <typeparam name="V">The type of the values.</typeparam>
  public interface IRemovableDictionary<K,V> {
    /// <summary>
    /// Gets the value for the given key.
    /// </summary>
    V this[K key] {get;set;}

    /// <summary>
    /// Removes the value for the given key from the mapper.
    /// </summary>
    /// <param name="key"></param>
    void RemoveValue(K key);
  }
}
