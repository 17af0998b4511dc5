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

    public ISerializers Serializers { get; }

    public IIdentities Identities { get; }

    public IWire Wire { get; }

    IProtocol IRdDynamic.Protocol => this;
  }
}
