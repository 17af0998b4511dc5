// Stand-in for the platform's marshaller: writes a value to an UnsafeWriter and reads it back in the same order.
namespace JetBrains.Util.PersistentMap
{
  public interface IUnsafeMarshaller<T>
  {
    void Marshal(UnsafeWriter writer, T value);

    T Unmarshal(UnsafeReader reader);
  }
}
