// Stand-in for the profilers' helpers of data pipe lifetimes. The remote side of a pipe is the stand-in external
// storage, which runs in this process, so switching to it keeps the lifetime.
using JetBrains.Common.Util.Remoting;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  public static class DataPipeLifetimeEx
  {
    public static DataPipeLifetime CreateDataPipeLifetime(this Lifetime lifetime) => new DataPipeLifetime(lifetime);

    public static DataPipeLifetime SwitchRemote(this DataPipeLifetime lifetime, IRemoteComm comm) => lifetime;

    /// <summary>The lifetime of the stages on both sides.</summary>
    public static DataPipeLifetime CreateRemotablePair(this DataPipeLifetime remote, DataPipeLifetime local) => remote;
  }
}
