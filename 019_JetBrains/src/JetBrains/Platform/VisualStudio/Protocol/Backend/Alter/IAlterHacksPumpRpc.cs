// The IDE's request that the backend pump the alters queued on both sides, over the protocol.
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Alter
{
  [RdRpc]
  public interface IAlterHacksPumpRpc
  {
    void Pump();
  }
}
