namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// A mutable mapping from keys to values.
  /// </summary>
  public interface IMapper<K, V> {
    /// <summary>
    /// Reads or writes the value stored for the key.
    /// </summary>
    V this[K key] { get; set; }
    void RemoveValue(K key);
  }
}
