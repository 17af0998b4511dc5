namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Creates a value for the given key.
  /// </summary>
  public delegate V KeyValueFactory<K, V>(K key);
}
