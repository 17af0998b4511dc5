// Stand-in for the protocol framework's bindable base: reaches the protocol through its parent and binds its members in Init.
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Platform.RdFramework.Base
{
  public abstract class RdBindableBase : IRdBindable, IPrintable
  {
    public IProtocol Protocol { get; private set; }

    public string Location { get; private set; }

    public bool IsBound => Protocol != null;

    public void Bind(Lifetime lifetime, IRdDynamic parent, string name)
    {
      Protocol = parent.Protocol;
      Location = name;
      lifetime.OnTermination(() => Protocol = null);
      Init(lifetime);
    }

    protected virtual void Init(Lifetime lifetime)
    {
    }

    public virtual void Identify(IIdentities ids)
    {
    }

    /// <summary>The newer framework's form: the entity takes the id given, its members get theirs from the ids.</summary>
    public virtual void Identify(IIdentities ids, RdId id) => Identify(ids);

    /// <summary>The class name and the public properties that it and its subclasses declare.</summary>
    public virtual void Print(PrettyPrinter printer) => printer.PrintFields(this);
  }
}
