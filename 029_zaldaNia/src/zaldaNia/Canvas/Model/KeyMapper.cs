/*
 * Function delegate that maps a key of type K to a value of type V.
 */
namespace zaldaNia.Canvas.Model
{
    public delegate V KeyMapper<K, V>(K key);
}
