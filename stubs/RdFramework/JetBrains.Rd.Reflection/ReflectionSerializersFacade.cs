// Stand-in for the protocol framework's reflection facade: the types catalog, the reflection serializers and the
// activator that one side of the protocol uses together, and the binding of an extension at the top level.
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

    /// <summary>A facade with the shell's proxy generator.</summary>
    public ReflectionSerializersFacade() : this(JetBrains.Platform.RdFramework.RdVerification.RdShellRegistrar.ProxyGenerator)
    {
    }

    public TypesCatalog TypesCatalog { get; }

    /// <summary>The catalog that the protocol's serializers are made with.</summary>
    public TypesCatalog Registrar => TypesCatalog;

    public ReflectionSerializers Serializers { get; }

    public ReflectionRdActivator Activator { get; }

    /// <summary>Makes the extension's members (where not made yet) and binds it at the top level of the protocol for the
    /// lifetime, under its type name; returns it.</summary>
    public T InitBind<T>(T instance, JetBrains.Lifetimes.Lifetime lifetime, JetBrains.Platform.RdFramework.IProtocol protocol) where T : Base.IRdBindable
    {
      Activator.ReflectionInit(instance);
      var name = ReflectionRdActivator.GetTypeName(instance.GetType());
      instance.Identify(protocol.Identities, RdId.Root.Mix(name));
      Base.RdBindableEx.BindTopLevel(instance, lifetime, protocol, name);
      return instance;
    }
  }
}
