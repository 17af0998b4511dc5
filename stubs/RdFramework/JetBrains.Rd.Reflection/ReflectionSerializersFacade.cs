// Stand-in for the protocol framework's reflection facade: the types catalog, the reflection serializers and the
// activator that one side of the protocol uses together.
namespace JetBrains.Rd.Reflection
{
  public class ReflectionSerializersFacade
  {
    public ReflectionSerializersFacade(ProxyGenerator proxyGenerator)
    {
      TypesCatalog = new TypesCatalog();
      Serializers = new ReflectionSerializers(TypesCatalog);
      Activator = new ReflectionRdActivator(Serializers, proxyGenerator);
    }

    public TypesCatalog TypesCatalog { get; }

    public ReflectionSerializers Serializers { get; }

    public ReflectionRdActivator Activator { get; }
  }
}
