namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Maps a key to a value.
  /// </summary>
  public delegate V KeyValueMapper<K, V>(K key);
}
