// Stand-in for the protocol framework's wire: sends messages to an entity id and delivers those received.
using System;
using System.IO;
using JetBrains.Lifetimes;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rd.Base
{
  public interface IWire
  {
    void Send(long id, Action<UnsafeWriter> write);

    /// <summary>Delivers the messages for the entity's id until the lifetime ends, first those that came before.</summary>
    void Advise(Lifetime lifetime, IRdWireable entity);
  }
}
