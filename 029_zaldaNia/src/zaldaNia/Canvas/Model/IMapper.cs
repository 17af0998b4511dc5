/*
 * Keyed read-write map from K to V, with explicit removal of the value for a key.
 */
namespace zaldaNia.Canvas.Model
{
    public interface IMapper<K, V>
    {
        V this[K key] { get; set; }

        void RemoveValue(K key);
    }
}
