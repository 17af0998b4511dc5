// Stand-in for the platform's shell of the protocol, which the host makes for each process with the protocol of the
// connection: its reflection facade, configured by the configurators given, and the binding of extensions at the top
// level under their type names, so that the same extension meets its counterpart on the other side.
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.Rd;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public class RdShell : IRdShell
  {
    public RdShell(IProtocol protocol, IEnumerable<IRdConfigurator> configurators)
    {
      Protocol = protocol;
      RdReflection = new ReflectionSerializersFacade(RdShellRegistrar.ProxyGenerator);
      foreach (var configurator in configurators)
        configurator.OnCreated(RdReflection);
    }

    public IProtocol Protocol { get; }

    public ReflectionSerializersFacade RdReflection { get; }

    /// <summary>Makes the members of the extension (where not made yet), and binds it at the top level for the
    /// lifetime.</summary>
    public void InitBind(IRdBindable bindable, Lifetime lifetime)
    {
      RdReflection.Activator.ReflectionInit(bindable);
      var name = ReflectionRdActivator.GetTypeName(bindable.GetType());
      bindable.Identify(Protocol.Identities, JetBrains.Rd.RdId.Root.Mix(name));
      bindable.BindTopLevel(lifetime, Protocol, name);
    }

    /// <summary>A proxy of the [RdRpc] interface, bound for the lifetime: its calls reach the implementation on the
    /// other side.</summary>
    public T ActivateBindProxy<T>(Lifetime lifetime) where T : class
    {
      var proxy = RdReflection.Activator.Activate<T>();
      InitBind((IRdBindable) proxy, lifetime);
      return proxy;
    }

    /// <summary>A new model with its members made, to be bound where it is put.</summary>
    public T Activate<T>() => RdReflection.Activator.Activate<T>();
  }
}
