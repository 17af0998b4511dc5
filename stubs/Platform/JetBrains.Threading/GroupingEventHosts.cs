// Stand-in for the platform's makers of grouping events of a threading service, one for each thread contract.
using JetBrains.Application.Threading;

namespace JetBrains.Threading
{
  public sealed class GroupingEventHosts
  {
    private readonly GroupingEventHost myUIHost;

    public GroupingEventHosts(IThreading threading)
    {
      myUIHost = new GroupingEventHost(threading);
    }

    /// <summary>The maker of events that run on the thread of the contract.</summary>
    public GroupingEventHost this[ExecutionRgc rgc] => myUIHost;

    /// <summary>The maker of events under the reentrancy contract: the stand-in's events run on the main thread alike.</summary>
    public GroupingEventHost this[Rgc contract] => myUIHost;
  }
}
