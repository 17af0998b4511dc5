// Stand-in for the protocol framework's serialization context: the registry used for values of run-time classes.
namespace JetBrains.Platform.RdFramework
{
  public class SerializationCtx
  {
    public SerializationCtx(ISerializers serializers)
    {
      Serializers = serializers;
    }

    public ISerializers Serializers { get; }
  }
}
