// Stand-in for the protocol framework's serialization context (the newer namespace): the protocol that values are
// read from or written to, and the registry of the reading side for values whose class is known only at run time.
using JetBrains.Platform.RdFramework;
using JetBrains.Rd.Reflection;

namespace JetBrains.Rd
{
  public class SerializationCtx
  {
    public SerializationCtx(IProtocol protocol, ReflectionSerializers serializers)
    {
      Protocol = protocol;
      Serializers = serializers;
    }

    public IProtocol Protocol { get; }

    /// <summary>May be null: the serializers' own registry is used then.</summary>
    public ReflectionSerializers Serializers { get; }
  }
}
