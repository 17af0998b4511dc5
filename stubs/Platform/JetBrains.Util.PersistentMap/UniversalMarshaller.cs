// Stand-in for the platform's marshaller made of a reading and a writing function.
using System;

namespace JetBrains.Util.PersistentMap
{
  public class UniversalMarshaller<T> : IUnsafeMarshaller<T>
  {
    private readonly Func<UnsafeReader, T> myUnmarshal;
    private readonly Action<UnsafeWriter, T> myMarshal;

    public UniversalMarshaller(Func<UnsafeReader, T> unmarshal, Action<UnsafeWriter, T> marshal)
    {
      myUnmarshal = unmarshal;
      myMarshal = marshal;
    }

    public void Marshal(UnsafeWriter writer, T value) => myMarshal(writer, value);

    public T Unmarshal(UnsafeReader reader) => myUnmarshal(reader);
  }
}
