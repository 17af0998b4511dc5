/*
 * Base for Rd extensions whose protocol binding is deferred from construction to InitOnAnyThread.
 * The constructor only runs reflection init on the members. DoInit, which subclasses may extend,
 * later identifies the extension and binds it top-level to the shell's protocol.
 */
using JetBrains.Application.Extensibility;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  public abstract class MultiThreadInitRdExtReflectionBindableBase : RdExtReflectionBindableBase, IComponentWithAdditionalInitOnAnyThread
  {
    public Lifetime Lifetime { get; }
    
    private readonly RdShell myRdShell;

    protected MultiThreadInitRdExtReflectionBindableBase(Lifetime lifetime, RdShell rdShell)
    {
      Lifetime = lifetime;
      myRdShell = rdShell;
      myRdShell.RdReflection.Activator.ReflectionInit(this);
    }

    void IComponentWithAdditionalInitOnAnyThread.InitOnAnyThread()
    {
      DoInit();
    }
    
    protected virtual void DoInit()
    {
      JetBrains.Platform.RdFramework.IProtocol protocol = myRdShell.Protocol;
      var typeName = ReflectionRdActivator.GetTypeName(GetType());
      // The id comes from the root id mixed with the type name, so two instances of one type would
      // get the same id.
      Identify(protocol.Identities, RdId.Root.Mix(typeName));
      this.BindTopLevel(Lifetime, protocol, typeName);
    }
  }
}
