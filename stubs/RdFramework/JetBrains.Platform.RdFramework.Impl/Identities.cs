// Stand-in for the protocol framework's ids: odd numbers on the connecting side, even ones on the listening side,
// both above the fixed ids of a model's own members.
using System.Threading;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class Identities : IIdentities
  {
    private long myLast;

    public Identities(bool listeningSide)
    {
      myLast = listeningSide ? 1000000 : 1000001;
    }

    /// <summary>The ids of the side given: the server is the listening side.</summary>
    public Identities(JetBrains.Rd.IdKind kind) : this(kind == JetBrains.Rd.IdKind.Server)
    {
    }

    public long Next() => Interlocked.Add(ref myLast, 2);
  }
}
