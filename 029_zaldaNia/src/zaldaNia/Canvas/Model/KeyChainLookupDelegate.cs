namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Delegate that performs a lookup for the given generic key.
  /// </summary>
  public delegate V KeyValueMapper<K,V>(K key);

  /// <summary>
  /// Maps keys to values.
  /// </summary>
  public interface IMapper<K, V>
  {
    /// <summary>
    /// Gets or sets the value for the given key.
    /// </summary>
    V this[K key] { get; set; }

    /// <summary>
    /// Removes the value for the given key.
    /// </summary>
    void RemoveValue(K key);
  }
}
