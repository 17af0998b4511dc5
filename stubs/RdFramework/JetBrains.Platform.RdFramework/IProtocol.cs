// Stand-in for the protocol framework's protocol: the serializers, the ids and the wire that a model is bound to.
using JetBrains.Rd.Base;

namespace JetBrains.Platform.RdFramework
{
  public interface IProtocol : IRdDynamic
  {
    ISerializers Serializers { get; }

    IIdentities Identities { get; }

    IWire Wire { get; }
  }
}
