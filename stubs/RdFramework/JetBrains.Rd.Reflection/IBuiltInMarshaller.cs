// Stand-in for the protocol framework's hand-written reader and writer of one kind of value, for values that the
// reflection serializers cannot write field by field.
using JetBrains.Serialization;

namespace JetBrains.Rd.Reflection
{
  public interface IBuiltInMarshaller<T>
  {
    T Read(SerializationCtx ctx, UnsafeReader reader);

    void Write(SerializationCtx ctx, UnsafeWriter writer, T value);
  }
}
