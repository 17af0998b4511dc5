// Stand-in for the platform's request to restart the shell (the restart itself is the host's): each request is kept,
// with its reason, and fired to whoever follows them.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.Application.Notifications
{
  public class ApplicationRestartNotification
  {
    private readonly List<string> myRequests = new List<string>();

    /// <summary>Fires the reason of each request.</summary>
    public Signal<string> RestartRequested { get; } = new Signal<string>();

    /// <summary>The reasons of the requests made, in order.</summary>
    public IList<string> Requests
    {
      get
      {
        lock (myRequests)
          return myRequests.ToArray();
      }
    }

    public void RequestRestartShell(string reason, string details)
    {
      lock (myRequests)
        myRequests.Add(reason);
      RestartRequested.Fire(reason);
    }
  }
}
