// Stand-in for the protocol framework's local protocol: a model bound to it works within its own process (its
// properties keep and tell their values, its signals fire to their own handlers), and nothing is sent anywhere.
using System;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Rd.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework
{
  public class LocalProtocolStub : IProtocol, IWire
  {
    /// <summary>The shell's locks: everything happens on the caller's thread.</summary>
    public LocalProtocolStub(IShellLocks locks)
    {
    }

    public ISerializers Serializers { get; } = new Serializers();

    public IIdentities Identities { get; } = new Identities(true);

    public IWire Wire => this;

    IProtocol IRdDynamic.Protocol => this;

    void IWire.Send(long id, Action<UnsafeWriter> write)
    {
    }

    void IWire.Advise(Lifetime lifetime, IRdWireable entity)
    {
    }
  }
}
