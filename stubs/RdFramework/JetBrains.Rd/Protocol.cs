// Stand-in for the protocol framework's protocol: binds a model to serializers, ids and a wire.
using JetBrains.Platform.RdFramework;
using JetBrains.Rd.Base;

namespace JetBrains.Rd
{
  public class Protocol : IProtocol
  {
    public Protocol(ISerializers serializers, IIdentities identities, IWire wire)
    {
      Serializers = serializers;
      Identities = identities;
      Wire = wire;
    }

    /// <summary>A protocol of the name, whose work the host runs on the scheduler; it ends with the lifetime given.</summary>
    public Protocol(string name, ISerializers serializers, IIdentities identities, JetBrains.Collections.Viewable.IScheduler scheduler, IWire wire,
      JetBrains.Lifetimes.Lifetime lifetime) : this(serializers, identities, wire)
    {
      Name = name;
      Scheduler = scheduler;
    }

    /// <summary>Null for a protocol made without one.</summary>
    public string Name { get; }

    public JetBrains.Collections.Viewable.IScheduler Scheduler { get; }

    public ISerializers Serializers { get; }

    public IIdentities Identities { get; }

    public IWire Wire { get; }

    IProtocol IRdDynamic.Protocol => this;
  }
}
