// Stand-in for the protocol framework's wire endpoint: an entity with an id that messages are sent to.
using System.IO;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rd.Base
{
  public interface IRdWireable
  {
    long RdId { get; }

    void OnWireReceived(UnsafeReader reader);
  }
}
