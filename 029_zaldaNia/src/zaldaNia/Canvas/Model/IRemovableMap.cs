/*
 * A map whose values are read, set or removed by key.
 */
namespace zaldaNia.Canvas.Model
{
  public interface IRemovableMap<K, V>
  {
      V this[K key] { get; set; }
      void RemoveValue(K key);
  }
}
