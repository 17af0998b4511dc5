// Stand-in for the platform's readers and writers of one value with a context (over the newer serialization
// namespace's reader and writer), for collections read and written item by item.
namespace JetBrains.Util.PersistentMap
{
  public static class UnsafeReaderWriterEx
  {
    public delegate T ReadDelegate<out T, in TContext>(JetBrains.Serialization.UnsafeReader reader, TContext context);

    public delegate void WriteDelegate<in T, in TContext>(JetBrains.Serialization.UnsafeWriter writer, T value, TContext context);
  }
}
