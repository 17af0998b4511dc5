/*
 * Extension methods that read and write an IRemovableMap entry by key through its indexer, in
 * method-call form.
 */
using zaldaNia.Support;

namespace zaldaNia.Canvas.Model
{
  public static class MapperExtensions
  {
    public static V GetValue<K, V>(this IRemovableMap<K, V> mapper, K key)
    {
      return mapper[key];
    }

    public static void SetValue<K, V>(this IRemovableMap<K, V> mapper, K key, V value)
    {
      mapper[key] = value;
    }
  }
}
